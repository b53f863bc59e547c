using System.Collections.Generic;
using System.Threading;
using PEXShared.util.logging;

namespace PEXShared.util.concurrent
{
	/// <summary>
	/// Repeating tasks on worker threads. A task that is still running when its time comes again
	/// is skipped that time.
	/// </summary>
	public static class TaskManager
	{
		public delegate void TaskCallback();

		private static List<Timer> timers = new List<Timer>();

		public static void AddTask(TaskCallback callback, double intervalMs, string name)
		{
			int running = 0;
			Timer timer = new Timer(delegate(object state)
			{
				if (Interlocked.Exchange(ref running, 1) == 1)
				{
					return;
				}
				try
				{
					callback();
				}
				catch (System.Exception e)
				{
					Logger.global.warning("task " + name + " failed: " + e.Message);
				}
				finally
				{
					running = 0;
				}
			}, null, (long)intervalMs, (long)intervalMs);
			lock (timers)
			{
				timers.Add(timer);
			}
		}

		public static void Stop()
		{
			lock (timers)
			{
				foreach (Timer timer in timers)
				{
					timer.Dispose();
				}
				timers.Clear();
			}
		}
	}
}
