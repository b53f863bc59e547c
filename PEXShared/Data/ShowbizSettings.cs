using PEXShared.Server.Supercall;

namespace PEXShared.Data
{
	/// <summary>
	/// The showbiz channel's content: when it last arrived.
	/// </summary>
	public class ShowbizSettings : CachedContent<ShowbizSettings>
	{
		public void UpdateAll(SupercallProxyServer ps)
		{
			ps.Items.Add(new SupercallCacheItem<ShowbizSettings>("showbiz.xml", false));
		}
	}
}
