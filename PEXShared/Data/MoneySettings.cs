using PEXShared.Server.Supercall;

namespace PEXShared.Data
{
	/// <summary>
	/// The stocks channel's content: when it last arrived.
	/// </summary>
	public class MoneySettings : CachedContent<MoneySettings>
	{
		public void UpdateAll(SupercallProxyServer ps)
		{
			ps.Items.Add(new SupercallCacheItem<MoneySettings>("stocks.xml", false));
		}
	}
}
