using System.Collections.Generic;
using PEXShared.Server.Supercall;

namespace PEXShared.Data
{
	/// <summary>
	/// The stocks channel's quotes.
	/// </summary>
	public class MoneySettings : CachedContent<MoneySettings>
	{
		public List<StockItem> Stocks = new List<StockItem>();

		public void UpdateAll(SupercallProxyServer ps)
		{
			ps.Items.Add(new SupercallCacheItem<MoneySettings>("stocks.xml", false));
		}
	}
}
