/*
 * Collects labelled timestamps under a lock and writes them to the global log. Each timestamp is
 * logged as its offset from the first one, and the list is then cleared.
 */
using System;
using System.Collections.Generic;
using PEXShared.util.logging;

namespace PEXShared.Debug
{
	/// <summary>
	/// Timestamped start-up checkpoints, written to the log by DumpLog.
	/// </summary>
	public static class Profiler
	{
		private static List<KeyValuePair<DateTime, string>> items = new List<KeyValuePair<DateTime, string>>();

		public static void AddItem(string label)
		{
			lock (items)
			{
				items.Add(new KeyValuePair<DateTime, string>(DateTime.Now, label));
			}
		}

		public static void DumpLog()
		{
			lock (items)
			{
				foreach (KeyValuePair<DateTime, string> item in items)
				{
					// The offset is measured from the first item, so after a Clear the next
					// AddItem becomes the new zero. An empty list logs nothing and never touches
					// items[0].
					Logger.global.info(string.Format("profile +{0} ms: {1}", (long)(item.Key - items[0].Key).TotalMilliseconds, item.Value));
				}
				items.Clear();
			}
		}
	}
}
