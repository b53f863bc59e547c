using PEXShared.Server.Supercall;

namespace PEXShared.Data
{
	/// <summary>
	/// The sports channel's content: when it last arrived; the scores' is SportsCache.
	/// </summary>
	public class SportsSettings : CachedContent<SportsSettings>
	{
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
