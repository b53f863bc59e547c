using System;
using PEXShared.Interfaces;

namespace PEXShared.Data
{
	/// <summary>
	/// A story of a news category (also the showbiz and travel stories and the sports scores); a
	/// ticker entry showing its title.
	/// </summary>
	public class NewsItem : ISupportGetTickerText
	{
		public string CategoryID = string.Empty;
		public string Title = string.Empty;
		public string Body = string.Empty;
		public DateTime Date;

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
