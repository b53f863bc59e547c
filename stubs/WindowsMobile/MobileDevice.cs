// Stand-in for the Windows Mobile SDK's Microsoft.WindowsCE.Forms.MobileDevice (this machine has no phone): Hibernate, the low-memory notice, comes from NotifyLowMemory or when MemAvailable < 5% of MemTotal.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.WindowsCE.Forms
{
	/// <summary>
	/// The device's notices to the program: Hibernate asks it to free memory.
	/// </summary>
	public static class MobileDevice
	{
		private static readonly object sync = new object();
		private static EventHandler hibernate;
		private static Timer timer;
		private static SynchronizationContext context;

		// Raised on the thread of the first subscriber when memory runs low.
		public static event EventHandler Hibernate
		{
			add
			{
				lock (sync)
				{
					hibernate += value;
					if (timer == null)
					{
						context = SynchronizationContext.Current ?? new SynchronizationContext();
						timer = new Timer(CheckMemory, null, 10000, 10000);
					}
				}
			}
			remove
			{
				lock (sync)
				{
					hibernate -= value;
				}
			}
		}

		// What the memory manager does on low memory: raises Hibernate on the calling thread.
		public static void NotifyLowMemory()
		{
			EventHandler handler = hibernate;
			if (handler != null)
			{
				handler(null, EventArgs.Empty);
			}
		}

		private static void CheckMemory(object state)
		{
			long total = 0, available = -1;
			foreach (string line in File.ReadAllLines("/proc/meminfo"))
			{
				string[] parts = line.Split(new char[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
				total = parts[0] == "MemTotal" ? long.Parse(parts[1]) : total;
				available = parts[0] == "MemAvailable" ? long.Parse(parts[1]) : available;
			}
			if (available >= 0 && available * 20 < total)
			{
				context.Post(delegate { NotifyLowMemory(); }, null);
			}
		}
	}
}
