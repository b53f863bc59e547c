using System.Collections.Generic;
using PEXShared.Server.Supercall;

namespace PEXShared.Data
{
	/// <summary>
	/// The showbiz channel's stories.
	/// </summary>
	public class ShowbizSettings : CachedContent<ShowbizSettings>
	{
		public List<NewsItem> Stories = new List<NewsItem>();

		public void UpdateAll(SupercallProxyServer ps)
		{
			ps.Items.Add(new SupercallCacheItem<ShowbizSettings>("showbiz.xml", false));
		}
	}
}
