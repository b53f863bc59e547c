using System.Collections.Generic;

namespace PEXShared.Data
{
	/// <summary>
	/// The product catalog: its categories and its items.
	/// </summary>
	public class CatalogSettings : CachedContent<CatalogSettings>
	{
		public List<CatalogCategory> Categories = new List<CatalogCategory>();
		public List<CatalogItem> Items = new List<CatalogItem>();

		public List<CatalogItem> GetFeaturedItems()
		{
			return this.Items.FindAll(delegate(CatalogItem c) { return c.Featured; });
		}
	}
}
