using System.Collections.Generic;

namespace PEXShared.Data
{
	/// <summary>
	/// The news stories of the categories fetched.
	/// </summary>
	public class NewsItemsCache : CachedContent<NewsItemsCache>
	{
		public List<NewsItem> Items = new List<NewsItem>();

		/// <summary>
		/// The stories of a category, in served order (an empty list when there are none).
		/// </summary>
		public List<NewsItem> GetItemsForCategory(string id)
		{
			return this.Items.FindAll(delegate(NewsItem n) { return n.CategoryID == id; });
		}
	}
}
