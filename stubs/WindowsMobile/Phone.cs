// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.Telephony.Phone (this machine has no phone): a dialled number is recorded in the outbox folder.
using DeviceShell;

namespace Microsoft.WindowsMobile.Telephony
{
	/// <summary>
	/// The phone: places calls.
	/// </summary>
	public static class Phone
	{
		// Outbox kind "dial", the number as recipient.
		public static void Talk(string number)
		{
			Outbox.Write("dial", number, "");
		}
	}
}
