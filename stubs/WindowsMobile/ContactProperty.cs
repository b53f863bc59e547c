// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.PocketOutlook.ContactProperty (this machine has no phone): the contact properties a picker can ask for, one property each (not combinable).
namespace Microsoft.WindowsMobile.PocketOutlook
{
	/// <summary>
	/// Contact properties; each name is also the name of the Contact property it stands for.
	/// </summary>
	public enum ContactProperty
	{
		HomeTelephoneNumber,
		MobileTelephoneNumber,
		BusinessTelephoneNumber,
		Email1Address,
		Email2Address,
		Email3Address
	}
}
