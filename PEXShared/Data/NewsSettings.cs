using System.Collections.Generic;
using PEXShared.Server.Supercall;

namespace PEXShared.Data
{
	/// <summary>
	/// The news categories and which of them is the top category shown by the ticker.
	/// </summary>
	public class NewsSettings : CachedContent<NewsSettings>
	{
		public string TopNewsCategoryID = string.Empty;
		public List<CategoryItem> Categories = new List<CategoryItem>();

		/// <summary>
		/// The category with this ID, or null.
		/// </summary>
		public CategoryItem GetCategory(string id)
		{
			return this.Categories.Find(delegate(CategoryItem c) { return c.ID == id; });
		}

		public bool IsCategoryEnabled(string id)
		{
			CategoryItem category = this.GetCategory(id);
			return (category != null) && category.Enabled;
		}

		/// <summary>
		/// Queues the categories and the stories on the supercall.
		/// </summary>
		public void UpdateAll(SupercallProxyServer ps)
		{
			ps.Items.Add(new SupercallCacheItem<NewsSettings>("news/NewsSettings.xml", false));
			ps.Items.Add(new SupercallCacheItem<NewsItemsCache>("news/NewsItemsCache.xml", false));
		}
	}
}
