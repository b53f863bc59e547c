using System;
using System.IO;
using System.Xml.Serialization;
using PEXShared.Data;
using PEXShared.Miscellaneous;

namespace PEXShared.Server.Supercall
{
	/// <summary>
	/// Asks the server for the latest version (upgrade.xml, the XML of this class) and sets the
	/// upgrade settings when it is newer than this one, else clears them.
	/// </summary>
	public class SupercallUpgradeStatus : SupercallItem
	{
		public string Version = string.Empty;

		/// <summary>
		/// The package, relative to the server URL or absolute.
		/// </summary>
		public string URL = string.Empty;
		public string Message = string.Empty;
		public bool Required;
		public bool Critical;
		public bool Optional;

		public SupercallUpgradeStatus()
			: base("upgrade.xml", true)
		{
		}

		public override void Receive(string xml)
		{
			SupercallUpgradeStatus status = (SupercallUpgradeStatus)new XmlSerializer(typeof(SupercallUpgradeStatus)).Deserialize(new StringReader(xml));
			System.Version served;
			bool bNewer = System.Version.TryParse(status.Version, out served) && (served > new System.Version(Constants.CurrentVersion));
			ExpressSettings.UpgradeURL = bNewer ? new Uri(new Uri(Configuration.GetProperty("serverurl")), status.URL).ToString() : string.Empty;
			ExpressSettings.UpgradeMessage = bNewer ? status.Message : string.Empty;
			ExpressSettings.UpgradeRequired = bNewer && status.Required;
			ExpressSettings.UpgradeCritical = bNewer && status.Critical;
			ExpressSettings.UpgradeOptional = bNewer && status.Optional;
		}
	}
}
