/*
 * A lazily built singleton serves the shared library's localized texts. Each static property hands
 * its own name as the key to the instance's GetString, inherited from BaseStrings. The first read
 * of any property creates the instance, and its constructor loads the PEXShared resources for the
 * language in ExpressSettings.Language at that moment. After that, every property reads from that
 * one instance. Callers shown here include the About, catalog, account and settings forms and the
 * catalog helper.
 */
namespace PEXShared.Data
{
	/// <summary>
	/// The texts the shared library's forms and the programs built on it have in common, from
	/// PEXShared's Properties/Resources.resx.
	/// </summary>
	public class SharedStrings : BaseStrings
	{
		/// <summary>
		/// Stays null until the first property read. After that it holds the single instance that
		/// every property uses.
		/// </summary>
		private static SharedStrings _Instance;

		/// <summary>
		/// Private, so callers reach the texts only through the static properties.
		/// </summary>
		private static SharedStrings Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new SharedStrings();
				}
				return _Instance;
			}
		}

		/// <summary>
		/// Private, so the Instance getter is the only way to create it.
		/// </summary>
		private SharedStrings()
		{
			// Tells BaseStrings which project's resources to load. It must be set before
			// LoadResources runs.
			resourceProject = "PEXShared";
			// Fully qualified because, inside this class, the bare name ExpressSettings resolves
			// to the static string property below rather than to the settings class.
			LoadResources(PEXShared.Data.ExpressSettings.Language);
		}

		/// <summary>
		/// Each property below follows the same pattern: the resource key is the property's own
		/// name, so renaming a property also means renaming its key in the resources.
		/// </summary>
		public static string AppName
		{
			get { return Instance.GetString("AppName"); }
		}

		public static string Back
		{
			get { return Instance.GetString("Back"); }
		}

		public static string Update
		{
			get { return Instance.GetString("Update"); }
		}

		public static string Menu
		{
			get { return Instance.GetString("Menu"); }
		}

		public static string DraroDor
		{
			get { return Instance.GetString("DraroDor"); }
		}

		/// <summary>
		/// This property's name matches the settings class, which is why the constructor has to
		/// qualify that class.
		/// </summary>
		public static string ExpressSettings
		{
			get { return Instance.GetString("ExpressSettings"); }
		}

		public static string AboutExpress
		{
			get { return Instance.GetString("AboutExpress"); }
		}

		public static string Help
		{
			get { return Instance.GetString("Help"); }
		}

		public static string Dial
		{
			get { return Instance.GetString("Dial"); }
		}

		public static string URL
		{
			get { return Instance.GetString("URL"); }
		}

		public static string Delete
		{
			get { return Instance.GetString("Delete"); }
		}

		public static string EMail
		{
			get { return Instance.GetString("EMail"); }
		}

		public static string To
		{
			get { return Instance.GetString("To"); }
		}

		public static string StandardDataFeesApply
		{
			get { return Instance.GetString("StandardDataFeesApply"); }
		}

		public static string SelectRecipient
		{
			get { return Instance.GetString("SelectRecipient"); }
		}

		public static string NoActiveEmailAcctsMsg
		{
			get { return Instance.GetString("NoActiveEmailAcctsMsg"); }
		}

		/// <summary>
		/// The catalog helper uses this as the category name for ID "0" when the catalog has no
		/// such category.
		/// </summary>
		public static string GAMES
		{
			get { return Instance.GetString("GAMES"); }
		}

		public static string GET_GAMES
		{
			get { return Instance.GetString("GET_GAMES"); }
		}

		public static string RINGTONES
		{
			get { return Instance.GetString("RINGTONES"); }
		}

		public static string GET_RINGTONES
		{
			get { return Instance.GetString("GET_RINGTONES"); }
		}

		public static string MORE
		{
			get { return Instance.GetString("MORE"); }
		}

		public static string GET_MORE
		{
			get { return Instance.GetString("GET_MORE"); }
		}

		public static string FOR_THIS_DEVICE
		{
			get { return Instance.GetString("FOR_THIS_DEVICE"); }
		}

		public static string Cancel
		{
			get { return Instance.GetString("Cancel"); }
		}

		public static string OK
		{
			get { return Instance.GetString("OK"); }
		}

		/// <summary>
		/// SettingsForm's soft key that saves the settings and closes the form.
		/// </summary>
		public static string Save
		{
			get { return Instance.GetString("Save"); }
		}

		public static string On
		{
			get { return Instance.GetString("On"); }
		}

		public static string Off
		{
			get { return Instance.GetString("Off"); }
		}

		public static string Toolbar
		{
			get { return Instance.GetString("Toolbar"); }
		}

		public static string NewsTicker
		{
			get { return Instance.GetString("NewsTicker"); }
		}

		public static string BannerAds
		{
			get { return Instance.GetString("BannerAds"); }
		}

		public static string AutoUpdate
		{
			get { return Instance.GetString("AutoUpdate"); }
		}

		/// <summary>
		/// Hourly and Daily follow Off as the second and third buttons of the settings form's
		/// auto-update group.
		/// </summary>
		public static string Hourly
		{
			get { return Instance.GetString("Hourly"); }
		}

		public static string Daily
		{
			get { return Instance.GetString("Daily"); }
		}

		public static string ChannelOrder
		{
			get { return Instance.GetString("ChannelOrder"); }
		}

		public static string Language
		{
			get { return Instance.GetString("Language"); }
		}

		public static string MyPhoneNumber
		{
			get { return Instance.GetString("MyPhoneNumber"); }
		}

		public static string Version
		{
			get { return Instance.GetString("Version"); }
		}

		public static string Buy
		{
			get { return Instance.GetString("Buy"); }
		}

		public static string Price
		{
			get { return Instance.GetString("Price"); }
		}

		/// <summary>
		/// CatalogForm.Buy shows this only when the billing service reports a successful purchase,
		/// and PurchaseFailed for any other answer.
		/// </summary>
		public static string PurchaseComplete
		{
			get { return Instance.GetString("PurchaseComplete"); }
		}

		public static string PurchaseFailed
		{
			get { return Instance.GetString("PurchaseFailed"); }
		}
	}
}
