/*
 * Keeps the user's settings as a flat list of name/value text pairs, plus the channel plug-in
 * registrations, in one lazily loaded instance. The typed static properties all go through Get and
 * Set, which find a pair by name and store the value as invariant-culture text, so a pair that is
 * missing reads as empty, false, DateTime.MinValue or the property's default. SaveToCache writes
 * the whole instance to the user's copy. After an upgrade, DoOnce folds in the shipped defaults
 * and then saves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using PEXShared.Miscellaneous;

namespace PEXShared.Data
{
	/// <summary>
	/// The user's settings and the registered channel plug-ins. The program ships its defaults in
	/// ExpressSettings.xml beside it; the user's copy is saved in cache/ExpressSettings.xml.
	/// </summary>
	public class ExpressSettings
	{
		public enum ContentShareType { SMS, Email }
		public enum AutoUpdateTypes { None, Hourly, Daily }

		/// <summary>
		/// One named setting, stored as text.
		/// </summary>
		public class Setting
		{
			[XmlAttribute] public string Name;
			[XmlAttribute] public string Value;
		}

		/// <summary>
		/// XmlElement makes each pair a repeated Setting element directly under the root, with no
		/// wrapping list element.
		/// </summary>
		[XmlElement("Setting")] public List<Setting> Settings = new List<Setting>();
		public List<RegisteredPlugin> Plugins = new List<RegisteredPlugin>();

		private static ExpressSettings _Instance;
		/// <summary>
		/// One lock guards loading, saving and every Get or Set; C# locks are reentrant, so code
		/// holding it can still use Instance.
		/// </summary>
		private static object sync = new object();

		public static ExpressSettings Instance
		{
			get
			{
				lock (sync)
				{
					if (_Instance == null)
					{
						// Once SaveToCache has written the user's copy, later loads read that copy
						// instead of the shipped defaults.
						_Instance = Read(File.Exists(UserFile) ? UserFile : DefaultFile);
					}
					return _Instance;
				}
			}
		}

		internal static string DefaultFile
		{
			get { return Path.Combine(Configuration.ProgramFolder, "ExpressSettings.xml"); }
		}

		internal static string UserFile
		{
			get { return Path.Combine(Configuration.CacheFolder, "ExpressSettings.xml"); }
		}

		private static ExpressSettings Read(string file)
		{
			using (FileStream fs = File.OpenRead(file))
			{
				return (ExpressSettings)new XmlSerializer(typeof(ExpressSettings)).Deserialize(fs);
			}
		}

		public static void SaveToCache()
		{
			lock (sync)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(UserFile));
				using (FileStream fs = File.Create(UserFile))
				{
					new XmlSerializer(typeof(ExpressSettings)).Serialize(fs, Instance);
				}
			}
		}

		/// <summary>
		/// The registration of a channel alias, or null when none is registered.
		/// </summary>
		public RegisteredPlugin GetPlugin(string alias)
		{
			return this.Plugins.Find(delegate(RegisteredPlugin p) { return p.Alias == alias; });
		}

		#region Stored values --------------------------------------------------------------------

		internal static string Get(string name)
		{
			lock (sync)
			{
				Setting s = Instance.Settings.Find(delegate(Setting x) { return x.Name == name; });
				// An unknown name gives the empty string, which GetBool reads as false and GetDate
				// as DateTime.MinValue.
				return (s != null) ? s.Value : string.Empty;
			}
		}

		internal static void Set(string name, object value)
		{
			lock (sync)
			{
				Setting s = Instance.Settings.Find(delegate(Setting x) { return x.Name == name; });
				if (s == null)
				{
					s = new Setting();
					s.Name = name;
					Instance.Settings.Add(s);
				}
				// Dates are written in round-trip "o" form so GetDate can restore them exactly.
				// Other values become plain text: a bool becomes "True" or "False", and an enum
				// becomes its name, such as "Email".
				s.Value = (value is DateTime) ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		private static bool GetBool(string name)
		{
			// The match is exact, so only the "True" that Set writes reads as true; "true" or an
			// empty value reads as false.
			return Get(name) == bool.TrueString;
		}

		private static DateTime GetDate(string name)
		{
			DateTime dt;
			// RoundtripKind keeps the DateTimeKind that the "o" form recorded. Empty or unparsable
			// text gives DateTime.MinValue.
			return DateTime.TryParse(Get(name), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dt) ? dt : DateTime.MinValue;
		}

		public static string Language
		{
			// A missing or empty Language setting means English.
			get { string s = Get("Language"); return (s == string.Empty) ? "en" : s; }
			set { Set("Language", value); }
		}

		public static string UpgradeURL { get { return Get("UpgradeURL"); } set { Set("UpgradeURL", value); } }
		public static string UpgradeMessage { get { return Get("UpgradeMessage"); } set { Set("UpgradeMessage", value); } }
		public static bool UpgradeRequired { get { return GetBool("UpgradeRequired"); } set { Set("UpgradeRequired", value); } }
		public static bool UpgradeCritical { get { return GetBool("UpgradeCritical"); } set { Set("UpgradeCritical", value); } }
		public static bool UpgradeOptional { get { return GetBool("UpgradeOptional"); } set { Set("UpgradeOptional", value); } }
		public static DateTime UpgradeLastChecked { get { return GetDate("UpgradeLastChecked"); } set { Set("UpgradeLastChecked", value); } }
		public static DateTime DailyLastUpdated { get { return GetDate("DailyLastUpdated"); } set { Set("DailyLastUpdated", value); } }
		public static DateTime MonthlyLastUpdated { get { return GetDate("MonthlyLastUpdated"); } set { Set("MonthlyLastUpdated", value); } }
		public static string FileVersion { get { return Get("FileVersion"); } set { Set("FileVersion", value); } }
		public static string Phone { get { return Get("Phone"); } set { Set("Phone", value); } }
		public static string ShareName { get { return Get("ShareName"); } set { Set("ShareName", value); } }
		public static bool ShowToolbar { get { return GetBool("ShowToolbar"); } set { Set("ShowToolbar", value); } }
		public static bool ShowBannerAds { get { return GetBool("ShowBannerAds"); } set { Set("ShowBannerAds", value); } }
		public static bool ShowTopNewsTicker { get { return GetBool("ShowTopNewsTicker"); } set { Set("ShowTopNewsTicker", value); } }
		public static string ChannelOrder { get { return Get("ChannelOrder"); } set { Set("ChannelOrder", value); } }

		public static ContentShareType ShareType
		{
			// Only the exact name "Email" selects email; an empty or other value means SMS.
			get { return (Get("ShareType") == ContentShareType.Email.ToString()) ? ContentShareType.Email : ContentShareType.SMS; }
			set { Set("ShareType", value); }
		}

		public static AutoUpdateTypes AutoUpdateType
		{
			get
			{
				string s = Get("AutoUpdateType");
				// IsDefined matches names case-sensitively, so "Hourly" parses, while "hourly",
				// "1" or an empty value give None.
				return Enum.IsDefined(typeof(AutoUpdateTypes), s) ? (AutoUpdateTypes)Enum.Parse(typeof(AutoUpdateTypes), s) : AutoUpdateTypes.None;
			}
			set { Set("AutoUpdateType", value); }
		}

		#endregion

		/// <summary>
		/// True on the first start of a version other than the one that last saved the settings.
		/// </summary>
		public static bool IsNewerVersion()
		{
			// A FileVersion that was never stored is empty, so it also counts as a newer version.
			return FileVersion != Constants.CurrentVersion;
		}

		/// <summary>
		/// After an upgrade: takes the new version's plug-in registrations and any setting the
		/// user's copy lacks from the shipped defaults, and appends new channels to ChannelOrder.
		/// </summary>
		public static void DoOnce()
		{
			// The defaults file is read before taking the lock.
			ExpressSettings defaults = Read(DefaultFile);
			lock (sync)
			{
				foreach (Setting s in defaults.Settings)
				{
					// Only missing names are added, and they take the default's own Setting
					// object, so a value the user already has is kept.
					if (Instance.Settings.Find(delegate(Setting x) { return x.Name == s.Name; }) == null)
					{
						Instance.Settings.Add(s);
					}
				}
				// Each pass reads ChannelOrder again. With defaults "news,weather" and a user
				// order of "news", the result is "news,weather"; an empty user order starts
				// without a leading comma.
				foreach (string alias in defaults.Settings.Find(delegate(Setting x) { return x.Name == "ChannelOrder"; }).Value.Split(','))
				{
					if (Array.IndexOf(ChannelOrder.Split(','), alias) < 0)
					{
						ChannelOrder = (ChannelOrder == string.Empty) ? alias : ChannelOrder + "," + alias;
					}
				}
				// The plug-in list is replaced as a whole, so any registration not in the defaults
				// is dropped.
				Instance.Plugins = defaults.Plugins;
			}
			// SaveToCache takes the lock itself.
			SaveToCache();
		}
	}
}
