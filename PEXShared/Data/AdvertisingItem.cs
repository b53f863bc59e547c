using PEXShared.Interfaces;
using PEXShared.Miscellaneous;

namespace PEXShared.Data
{
	/// <summary>
	/// A banner ad: its ticker text and its action, a web link (Url) or a catalog product
	/// (ProductID); Impressions counts how often it was shown.
	/// </summary>
	public class AdvertisingItem : ISupportGetTickerText
	{
		public string Text = string.Empty;
		public string Url = string.Empty;
		public string ProductID = string.Empty;
		public int Impressions;

		public string GetTickerText()
		{
			return this.Text;
		}

		public object GetItemKey()
		{
			return this;
		}

		/// <summary>
		/// Opens the ad's link, or shows its product; requestForm is true for a product, so the
		/// caller makes way for the Extras tab.
		/// </summary>
		public void Action(out bool requestForm)
		{
			requestForm = false;
			if (this.Url.Length != 0)
			{
				Utility.BrowseToURL(this.Url);
			}
			else if (this.ProductID.Length != 0)
			{
				if (Utility.CommonService != null)
				{
					Utility.CommonService.DisplayProduct(null, this.ProductID);
				}
				requestForm = true;
			}
		}

		/// <summary>
		/// Counts one display of the ad.
		/// </summary>
		public void Impression()
		{
			this.Impressions++;
		}
	}
}
