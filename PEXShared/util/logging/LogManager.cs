using System;
using System.Collections.Generic;
using System.IO;

namespace PEXShared.util.logging
{
	/// <summary>
	/// Hands out the named loggers and owns the log file, DraroDor.log beside the program.
	/// </summary>
	public class LogManager
	{
		private static LogManager manager = new LogManager();

		private Dictionary<string, Logger> loggers = new Dictionary<string, Logger>();
		private StreamWriter writer;

		public static LogManager getLogManager()
		{
			return manager;
		}

		public Logger getLogger(string name)
		{
			lock (this.loggers)
			{
				Logger logger;
				if (!this.loggers.TryGetValue(name, out logger))
				{
					logger = new Logger(name);
					this.loggers[name] = logger;
				}
				return logger;
			}
		}

		internal void Write(string line)
		{
			lock (this.loggers)
			{
				if (this.writer == null)
				{
					this.writer = new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DraroDor.log"), true);
					this.writer.AutoFlush = true;
				}
				this.writer.WriteLine(line);
			}
		}

		/// <summary>
		/// Flushes and closes the log file; a later line opens it again.
		/// </summary>
		public void Stop()
		{
			lock (this.loggers)
			{
				if (this.writer != null)
				{
					this.writer.Close();
					this.writer = null;
				}
			}
		}
	}
}
