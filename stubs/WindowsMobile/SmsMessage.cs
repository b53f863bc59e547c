// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.PocketOutlook.SmsMessage (this machine has no phone): Send writes to the outbox.
using System;
using DeviceShell;

namespace Microsoft.WindowsMobile.PocketOutlook
{
	/// <summary>
	/// A text message to one phone number.
	/// </summary>
	public class SmsMessage
	{
		private readonly string to;
		private readonly string body;

		public SmsMessage(string to, string body)
		{
			this.to = to ?? "";
			this.body = body ?? "";
		}

		// Outbox kind "sms"; a number without any digit cannot be sent.
		public void Send()
		{
			bool bHasDigit = false;
			foreach (char c in this.to)
			{
				bHasDigit |= char.IsDigit(c);
			}
			if (!bHasDigit)
			{
				throw new ArgumentException("Invalid phone number: '" + this.to + "'");
			}
			Outbox.Write("sms", this.to, this.body);
		}
	}
}
