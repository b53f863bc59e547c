// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.PocketOutlook.ContactProperty (this machine has no phone): the contact properties a picker can ask for, combinable with |.
using System;

namespace Microsoft.WindowsMobile.PocketOutlook
{
	/// <summary>
	/// Contact properties; each name is also the name of the Contact property it stands for.
	/// </summary>
	[Flags]
	public enum ContactProperty
	{
		HomeTelephoneNumber = 1,
		MobileTelephoneNumber = 2,
		BusinessTelephoneNumber = 4,
		Email1Address = 8,
		Email2Address = 16,
		Email3Address = 32
	}
}
