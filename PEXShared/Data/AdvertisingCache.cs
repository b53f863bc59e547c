using System.Collections.Generic;

namespace PEXShared.Data
{
	/// <summary>
	/// The banner ads, read one after another through a cursor.
	/// </summary>
	public class AdvertisingCache : CachedContent<AdvertisingCache>
	{
		private static int nextAd;

		public List<AdvertisingItem> Items = new List<AdvertisingItem>();

		public static void ResetBannerAds()
		{
			nextAd = 0;
		}

		/// <summary>
		/// The next ad, or null after the last.
		/// </summary>
		public static AdvertisingItem GetNextBannerAd()
		{
			List<AdvertisingItem> items = Instance.Items;
			return (nextAd < items.Count) ? items[nextAd++] : null;
		}
	}
}
