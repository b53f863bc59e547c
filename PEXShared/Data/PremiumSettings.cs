using System.Collections.Generic;

namespace PEXShared.Data
{
	/// <summary>
	/// The IDs of the products the user bought.
	/// </summary>
	public class PremiumSettings : CachedContent<PremiumSettings>
	{
		public List<string> Purchased = new List<string>();

		public void AddPurchase(string productId)
		{
			if (!this.Purchased.Contains(productId))
			{
				this.Purchased.Add(productId);
			}
		}
	}
}
