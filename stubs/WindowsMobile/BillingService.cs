// Stand-in for the store's billing service (this machine has no store account): a purchase is answered unpaid unless a test sets AnswerPaid.
namespace StoreBilling
{
	/// <summary>
	/// The store's billing service: asks it to bill a product.
	/// </summary>
	public static class BillingService
	{
		// The answer every purchase gets; false (unpaid) unless a test sets it.
		public static bool AnswerPaid { get; set; }

		public static bool Purchase(string productId)
		{
			return AnswerPaid;
		}
	}
}
