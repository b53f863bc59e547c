using PEXShared.Interfaces;

namespace PEXShared.Data
{
	/// <summary>
	/// A story of a news category; a ticker entry showing its title.
	/// </summary>
	public class NewsItem : ISupportGetTickerText
	{
		public string CategoryID = string.Empty;
		public string Title = string.Empty;

		public string GetTickerText()
		{
			return this.Title;
		}

		public object GetItemKey()
		{
			return this;
		}
	}
}
