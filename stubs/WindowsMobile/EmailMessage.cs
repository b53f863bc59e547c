// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.PocketOutlook.EmailMessage (this machine has no phone): what EmailAccount.Send puts in the outbox.
namespace Microsoft.WindowsMobile.PocketOutlook
{
	/// <summary>
	/// An e-mail: recipients, subject and body text.
	/// </summary>
	public class EmailMessage
	{
		public string To { get; set; }
		public string Subject { get; set; }
		public string BodyText { get; set; }
	}
}
