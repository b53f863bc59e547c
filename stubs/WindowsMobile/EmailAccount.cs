// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.PocketOutlook.EmailAccount (this machine has no phone): an <account> of device.xml; Send writes to the outbox.
using DeviceShell;

namespace Microsoft.WindowsMobile.PocketOutlook
{
	/// <summary>
	/// An e-mail account of the device.
	/// </summary>
	public class EmailAccount
	{
		internal EmailAccount(string name)
		{
			this.Name = name;
		}

		public string Name { get; private set; }

		// Outbox kind "email"; the text is "From: <account>", "Subject: <subject>", a blank line, the body.
		public void Send(EmailMessage m)
		{
			Outbox.Write("email", m.To, "From: " + this.Name + "\n" + "Subject: " + m.Subject + "\n\n" + m.BodyText);
		}
	}
}
