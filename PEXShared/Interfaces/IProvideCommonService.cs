namespace PEXShared.Interfaces
{
	/// <summary>
	/// The services the host program offers its channel forms (Utility.CommonService). The bool
	/// results say whether the channel should close back to the main screen.
	/// </summary>
	public interface IProvideCommonService
	{
		void ShareContent(object owner, ShareContext context, object content);
		bool Search(object owner, out string result);
		bool MapAll(object owner, MapAllData data);
		bool MapLocation(object owner, string location, string cc);
		bool DirectionsTo(object owner, string location, string cc);
		bool DirectionsFrom(object owner, string location, string cc);
		bool DisplayProduct(object owner, string ProductId);
		bool DisplayCategory(object owner, string CategoryId, out bool bPurchased);
		bool DisplayAlert(object owner, string messageId);
		void ChannelFormReady(string alias, object channel);
		void ChannelFormClosing(object channel);
		void UpdateContent();
	}
}
