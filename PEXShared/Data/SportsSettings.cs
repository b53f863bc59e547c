using System.Collections.Generic;
using PEXShared.Server.Supercall;

namespace PEXShared.Data
{
	/// <summary>
	/// The sports channel's leagues; their scores are kept in SportsCache.
	/// </summary>
	public class SportsSettings : CachedContent<SportsSettings>
	{
		public List<CategoryItem> Leagues = new List<CategoryItem>();

		/// <summary>
		/// Queues the leagues and the scores on the supercall.
		/// </summary>
		public void UpdateAll(SupercallProxyServer ps)
		{
			ps.Items.Add(new SupercallCacheItem<SportsSettings>("sports.xml", false));
			ps.Items.Add(new SupercallCacheItem<SportsCache>("scores.xml", false));
		}
	}
}
