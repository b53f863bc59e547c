using PEXShared.Server.Supercall;

namespace PEXShared.Data
{
	/// <summary>
	/// The travel channel's content: when it last arrived.
	/// </summary>
	public class TravelSettings : CachedContent<TravelSettings>
	{
		public void UpdateAll(SupercallProxyServer ps)
		{
			ps.Items.Add(new SupercallCacheItem<TravelSettings>("travel.xml", false));
		}
	}
}
