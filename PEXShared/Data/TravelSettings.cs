using System.Collections.Generic;
using PEXShared.Server.Supercall;

namespace PEXShared.Data
{
	/// <summary>
	/// The travel channel's stories.
	/// </summary>
	public class TravelSettings : CachedContent<TravelSettings>
	{
		public List<NewsItem> Stories = new List<NewsItem>();

		public void UpdateAll(SupercallProxyServer ps)
		{
			ps.Items.Add(new SupercallCacheItem<TravelSettings>("travel.xml", false));
		}
	}
}
