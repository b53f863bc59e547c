/*
 * Gives typed, static access to this project's localized strings. A single Strings instance is
 * created on first use: it sets the resource project name and loads the resources for the language
 * in ExpressSettings.Language at that moment. Each public property then looks up a fixed key
 * through the base class's GetString. Nothing in this class resets the instance, so a later
 * language change is not reflected here. Field initializers in the forms read these properties, so
 * the first form constructed triggers the load.
 */
using System.Text;

namespace DraroDor.Data
{
	/// <summary>
	/// Wrapper class for the fully localized strings resources.	
	/// </summary>
	public class Strings : PEXShared.Data.BaseStrings
	{
		#region Static Members -------------------------------------------------------------------------

		/// <summary>
		/// Backing field for the lazily created singleton; it stays null until some property is
		/// first read.
		/// </summary>
		private static Strings _Instance;
		/// <summary>
		/// Creates the instance on first access and returns that same object on every later call.
		/// There is no locking, so the first access is assumed to happen on one thread.
		/// </summary>
		private static Strings Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new Strings();
				}
				return _Instance;
			}
		}

		/// <summary>
		/// Private, so the only instance is the one made by Instance. resourceProject is set before
		/// LoadResources runs. The language is read once here, and the strings keep that language
		/// for the rest of the process.
		/// </summary>
		private Strings()
		{
			resourceProject = "DraroDor";

			LoadResources(PEXShared.Data.ExpressSettings.Language);
		}

		#endregion
		#region Public Properties ----------------------------------------------------------------

		/// <summary>
		/// Every property follows the same pattern: it delegates to GetString with a fixed key, so
		/// text is resolved on each read rather than cached in this class.
		/// </summary>
		public static string Share
		{
			get { return Instance.GetString("S1"); }
		}

		public static string CheckForUpgrades
		{
			get { return Instance.GetString("S2"); }
		}

		public static string Exit
		{
			get { return Instance.GetString("S3"); }
		}

		public static string InboxBANG
		{
			get { return Instance.GetString("S4"); }
		}

		public static string Inbox
		{
			get { return Instance.GetString("S5"); }
		}

		public static string UpgradeSoftware
		{
			get { return Instance.GetString("S6"); }
		}

		public static string UpdateRunning
		{
			get { return Instance.GetString("S7"); }
		}

		public static string ProductNotAvailable
		{
			get { return Instance.GetString("S8"); }
		}

		public static string FakeTitle
		{
			get { return Instance.GetString("S9"); }
		}

		public static string TopStoriesFormat
		{
			get { return Instance.GetString("S10"); }
		}

		public static string UpdateHeadlines
		{
			get { return Instance.GetString("S11"); }
		}

		public static string SelectHere
		{
			get { return Instance.GetString("S12"); }
		}

		public static string RequiredUpgradeMsg
		{
			get { return Instance.GetString("S13"); }
		}

		public static string OptionalUpgradeMsg
		{
			get { return Instance.GetString("S14"); }
		}

		public static string DownloadFailedMsg
		{
			get { return Instance.GetString("S15"); }
		}

		public static string DownloadCompleteMsg
		{
			get { return Instance.GetString("S16"); }
		}

		public static string AlertNotAvailable
		{
			get { return Instance.GetString("S17"); }
		}

		public static string ViewProduct
		{
			get { return Instance.GetString("S18"); }
		}

		public static string ViewChannel
		{
			get { return Instance.GetString("S19"); }
		}

		public static string ChannelNotAvailable
		{
			get { return Instance.GetString("S20"); }
		}

		public static string PhoneNumberMsg
		{
			get { return Instance.GetString("S21"); }
		}

		public static string CannotDeliverSMS
		{
			get { return Instance.GetString("S22"); }
		}

		public static string MessageSentTo
		{
			get { return Instance.GetString("S23"); }
		}

		public static string PhoneNumberLabel
		{
			get { return Instance.GetString("S24"); }
		}

		public static string FromLabel
		{
			get { return Instance.GetString("S25"); }
		}

		public static string ContactsEllipsis
		{
			get { return Instance.GetString("S26"); }
		}

		public static string DataRatesApply
		{
			get { return Instance.GetString("S27"); }
		}

		public static string SelectContact
		{
			get { return Instance.GetString("S28"); }
		}

		public static string NoMessagesAvailable
		{
			get { return Instance.GetString("S29"); }
		}

		public static string ShareMessage
		{
			get { return Instance.GetString("S30"); }
		}

		public static string RequiresEmailApp
		{
			get { return Instance.GetString("S31"); }
		}

		/// <summary>
		/// Keys do not follow property order here; this reads S34 and SMS below reads S41. When
		/// adding a property, copy the exact key instead of inferring it from position.
		/// </summary>
		public static string InboxMessage
		{
			get { return Instance.GetString("S34"); }
		}

		public static string SharePocketExpress
		{
			get { return Instance.GetString("S35"); }
		}

		public static string SelectSendOption
		{
			get { return Instance.GetString("S36"); }
		}

		public static string YourMessage
		{
			get { return Instance.GetString("S37"); }
		}

		public static string ShareStory
		{
			get { return Instance.GetString("S38"); }
		}

		public static string SMS
		{
			get { return Instance.GetString("S41"); }
		}

		public static string YouHaveLatestVersion
		{
			get { return Instance.GetString("S42"); }
		}
		#endregion
	}
}
