namespace PEXShared.Data
{
	/// <summary>
	/// A stock quote: its symbol and its price text.
	/// </summary>
	public class StockItem
	{
		public string Symbol = string.Empty;
		public string Price = string.Empty;

		public StockItem()
		{
		}

		public StockItem(string symbol)
		{
			this.Symbol = symbol;
		}
	}
}
