/*
 * Every message, whichever overload it comes through, ends in log(Level, string), which drops it
 * when its level's Value is below this logger's own and otherwise formats one timestamped line for
 * the LogManager's shared log file. A logger starts at FINE (500), so the FINER (400) entering and
 * exiting traces are filtered out at that level.
 */
using System;
using System.Diagnostics;

namespace PEXShared.util.logging
{
	/// <summary>
	/// A named logger in the style of java.util.logging. Lines go to the LogManager's log file.
	/// </summary>
	public class Logger
	{
		/// <summary>
		/// Made through the LogManager, so getLogger("global") returns this same instance.
		/// </summary>
		public static Logger global = LogManager.getLogManager().getLogger("global");

		private string name;
		private Level level = Level.FINE;

		internal Logger(string name)
		{
			this.name = name;
		}

		public void log(Level level, string msg)
		{
			// For example, WARNING (900) against FINE (500) is written, while FINER (400) is
			// dropped.
			if (level.Value >= this.level.Value)
			{
				// The level prints by its name, giving for example "14:03:07.125 WARNING global:
				// message".
				LogManager.getLogManager().Write(string.Format("{0:HH:mm:ss.fff} {1} {2}: {3}", DateTime.Now, level, this.name, msg));
			}
		}

		public void log(Level level, string format, object p1)
		{
			// The text is formatted before the level check, so a dropped message still costs the
			// formatting.
			log(level, string.Format(format, p1));
		}

		public void log(Level level, string format, object p1, object p2)
		{
			log(level, string.Format(format, p1, p2));
		}

		public void severe(string msg) { log(Level.SEVERE, msg); }
		public void warning(string msg) { log(Level.WARNING, msg); }
		public void info(string msg) { log(Level.INFO, msg); }
		public void config(string msg) { log(Level.CONFIG, msg); }
		public void fine(string msg) { log(Level.FINE, msg); }

		public void entering(string sourceClass, string sourceMethod)
		{
			log(Level.FINER, "ENTRY " + sourceClass + "." + sourceMethod);
		}

		public void entering(string sourceClass, string sourceMethod, object param1)
		{
			log(Level.FINER, "ENTRY " + sourceClass + "." + sourceMethod + " {0}", param1);
		}

		public void entering(string sourceClass, string sourceMethod, object param1, object param2)
		{
			log(Level.FINER, "ENTRY " + sourceClass + "." + sourceMethod + " {0} {1}", param1, param2);
		}

		public void exiting(string sourceClass, string sourceMethod)
		{
			log(Level.FINER, "RETURN " + sourceClass + "." + sourceMethod);
		}

		public void exiting(string sourceClass, string sourceMethod, object result)
		{
			log(Level.FINER, "RETURN " + sourceClass + "." + sourceMethod + " {0}", result);
		}

		/// <summary>
		/// Logs the managed heap and the process's working set.
		/// </summary>
		public static void TraceMemory()
		{
			// GetTotalMemory(false) does not force a collection, so the heap figure can include
			// garbage not yet collected.
			global.info(string.Format("memory: heap {0} bytes, working set {1} bytes", GC.GetTotalMemory(false), Process.GetCurrentProcess().WorkingSet64));
		}
	}
}
