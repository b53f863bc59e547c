using System.Collections.Generic;

namespace PEXShared.Data
{
	/// <summary>
	/// The call-now entries.
	/// </summary>
	public class CallNowCache : CachedContent<CallNowCache>
	{
		public List<CallNowItem> Items = new List<CallNowItem>();
	}
}
