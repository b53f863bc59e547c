// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.PocketOutlook.Contact (this machine has no phone): a <contact> of device.xml; a missing attribute reads "".
using System.Xml;

namespace Microsoft.WindowsMobile.PocketOutlook
{
	/// <summary>
	/// A contact of the device's contact list.
	/// </summary>
	public class Contact
	{
		internal Contact(XmlElement e)
		{
			this.FileAs = e.GetAttribute("FileAs");
			this.HomeTelephoneNumber = e.GetAttribute("HomeTelephoneNumber");
			this.MobileTelephoneNumber = e.GetAttribute("MobileTelephoneNumber");
			this.BusinessTelephoneNumber = e.GetAttribute("BusinessTelephoneNumber");
			this.Email1Address = e.GetAttribute("Email1Address");
			this.Email2Address = e.GetAttribute("Email2Address");
			this.Email3Address = e.GetAttribute("Email3Address");
		}

		public string FileAs { get; private set; }
		public string HomeTelephoneNumber { get; private set; }
		public string MobileTelephoneNumber { get; private set; }
		public string BusinessTelephoneNumber { get; private set; }
		public string Email1Address { get; private set; }
		public string Email2Address { get; private set; }
		public string Email3Address { get; private set; }
	}
}
