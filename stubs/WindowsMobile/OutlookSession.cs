// Stand-in for the Windows Mobile SDK's Microsoft.WindowsMobile.PocketOutlook.OutlookSession (this machine has no phone): contacts and accounts come from device.xml, read on each use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Microsoft.WindowsMobile.PocketOutlook
{
	/// <summary>
	/// The device's mail and contacts store.
	/// </summary>
	public static class OutlookSession
	{
		public static List<EmailAccount> EmailAccounts
		{
			get
			{
				List<EmailAccount> accounts = new List<EmailAccount>();
				foreach (XmlElement e in LoadDevice().SelectNodes("/device/account"))
				{
					accounts.Add(new EmailAccount(e.GetAttribute("Name")));
				}
				return accounts;
			}
		}

		internal static List<Contact> Contacts
		{
			get
			{
				List<Contact> contacts = new List<Contact>();
				foreach (XmlElement e in LoadDevice().SelectNodes("/device/contact"))
				{
					contacts.Add(new Contact(e));
				}
				return contacts;
			}
		}

		private static XmlDocument LoadDevice()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "device.xml"));
			return doc;
		}
	}
}
