namespace PEXShared.Data
{
	/// <summary>
	/// A stock: its symbol.
	/// </summary>
	public class StockItem
	{
		public string Symbol = string.Empty;

		public StockItem(string symbol)
		{
			this.Symbol = symbol;
		}
	}
}
