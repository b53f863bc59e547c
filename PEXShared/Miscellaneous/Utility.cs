using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Telephony;
using PEXShared.Data;
using PEXShared.Interfaces;
using PEXShared.Navigation;
using PEXShared.util.logging;

namespace PEXShared.Miscellaneous
{
	/// <summary>
	/// Helpers shared by the programs: images, the device's phone, messaging and browser, the
	/// start-up of the program, the auto-update schedule, and word-wrapped text with links.
	/// </summary>
	public static class Utility
	{
		private const string RegistryKeyName = "SOFTWARE\\Dranerel\\Express";
		private const int WM_CLOSE = 0x0010;
		private static IntPtr splashHwnd = IntPtr.Zero;

		/// <summary>
		/// The host program's services, for its channel forms.
		/// </summary>
		public static IProvideCommonService CommonService;

		public static void SetSplashFormHwnd(string hwnd)
		{
			long handle;
			if (long.TryParse(hwnd, out handle))
			{
				splashHwnd = new IntPtr(handle);
			}
		}

		/// <summary>
		/// Notes the screen's size and closes the splash window now that the program is up.
		/// </summary>
		public static void InitializeApplication(int screenWidth, int screenHeight)
		{
			Configuration.SetScreenSize(screenWidth, screenHeight);
			if (splashHwnd != IntPtr.Zero)
			{
				Microsoft.WindowsCE.Forms.Message msg = Microsoft.WindowsCE.Forms.Message.Create(splashHwnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
				MessageWindow.PostMessage(ref msg);
				splashHwnd = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Loads the settings and makes the cache folder: -1 when the program cannot run, 1 when
		/// its content must be fetched now (nothing fetched yet, or asked for), else 0.
		/// </summary>
		public static int InitializeExpress(bool bUpdateNow)
		{
			try
			{
				if (ExpressSettings.Instance.Plugins.Count == 0)
				{
					return -1;
				}
				Directory.CreateDirectory(Configuration.CacheFolder);
			}
			catch (Exception e)
			{
				Logger.global.severe("InitializeExpress: " + e.Message);
				return -1;
			}
			return (bUpdateNow || NewsSettings.Instance.DateLastUpdated == DateTime.MinValue) ? 1 : 0;
		}

		public static Bitmap LoadImage(string resourceName)
		{
			Stream stream = typeof(Utility).Assembly.GetManifestResourceStream(resourceName);
			return (stream == null) ? null : new Bitmap(stream);
		}

		/// <summary>
		/// Draws an image with the colour of its top-left pixel left out.
		/// </summary>
		public static void DrawImageTransparent(Graphics g, Image img, int x, int y)
		{
			ImageAttributes attributes = new ImageAttributes();
			Color key = ((Bitmap)img).GetPixel(0, 0);
			attributes.SetColorKey(key, key);
			g.DrawImage(img, new Rectangle(x, y, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attributes);
		}

		/// <summary>
		/// Whether the device has a rocker (jog dial); a mouse wheel is this machine's.
		/// </summary>
		public static bool RockerSupported()
		{
			return SystemInformation.MouseWheelPresent;
		}

		public static void BrowseToURL(string url)
		{
			DeviceShell.Shell.Open(url);
		}

		public static void Dial(string phoneNumber)
		{
			Phone.Talk(phoneNumber);
		}

		/// <summary>
		/// Opens a help page that ships beside the program.
		/// </summary>
		public static void ShowHelp(string helpFile)
		{
			DeviceShell.Shell.OpenHelp(Path.Combine(Configuration.ProgramFolder, helpFile));
		}

		/// <summary>
		/// Sets the form's menu again, so its menu bar is rebuilt after the form is shown.
		/// </summary>
		public static void AddMenuHack(Form form)
		{
			MainMenu menu = form.Menu;
			if (menu != null)
			{
				form.Menu = null;
				form.Menu = menu;
			}
		}

		public static string FormatPhoneNumberRaw(string number)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in number)
			{
				if (char.IsDigit(c))
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// (555) 123-4567 for ten digits; other numbers as their digits.
		/// </summary>
		public static string FormatPhoneNumberDisplay(string number)
		{
			string raw = FormatPhoneNumberRaw(number);
			return (raw.Length == 10) ? string.Format("({0}) {1}-{2}", raw.Substring(0, 3), raw.Substring(3, 3), raw.Substring(6)) : raw;
		}

		public static bool SendSMSMessage(string rawNumber, string body)
		{
			try
			{
				new SmsMessage(rawNumber, body).Send();
				return true;
			}
			catch (Exception e)
			{
				Logger.global.warning("SendSMSMessage: " + e.Message);
				return false;
			}
		}

		public static List<OutlookAccount> GetEMailAccounts()
		{
			List<OutlookAccount> accounts = new List<OutlookAccount>();
			foreach (EmailAccount account in OutlookSession.EmailAccounts)
			{
				accounts.Add(new OutlookAccount(account.Name));
			}
			return accounts;
		}

		/// <summary>
		/// Sends an e-mail from the named account; several addresses in "to" are joined by ';'.
		/// </summary>
		public static void EMail(string accountName, string to, string subject, string body, string[] attachments)
		{
			EmailAccount account = OutlookSession.EmailAccounts.Find(delegate(EmailAccount a) { return a.Name == accountName; });
			if (account != null)
			{
				EmailMessage message = new EmailMessage();
				message.To = to;
				message.Subject = subject;
				message.BodyText = body;
				account.Send(message);
			}
		}

		public static int ParseInteger(string text)
		{
			int value;
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		public static DateTime ParseDateTime(string text)
		{
			DateTime value;
			return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value) ? value : DateTime.MinValue;
		}

		/// <summary>
		/// Writes the time of the next auto update, by ExpressSettings.AutoUpdateType, into the
		/// program's registry key. On exit a time still to come is kept.
		/// </summary>
		public static void CalcNextAutoUpdateTime(bool bExiting)
		{
			RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryKeyName);
			if (ExpressSettings.AutoUpdateType == ExpressSettings.AutoUpdateTypes.None)
			{
				key.DeleteValue("NextAutoUpdate", false);
			}
			else if (!bExiting || ParseDateTime((string)key.GetValue("NextAutoUpdate", string.Empty)) <= DateTime.Now)
			{
				TimeSpan interval = (ExpressSettings.AutoUpdateType == ExpressSettings.AutoUpdateTypes.Hourly) ? TimeSpan.FromHours(1) : TimeSpan.FromDays(1);
				key.SetValue("NextAutoUpdate", (DateTime.Now + interval).ToString("s", CultureInfo.InvariantCulture));
			}
			key.Close();
		}

		public static void FreeProgramMemory()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		public static void ResetSleepTimer()
		{
			DeviceShell.Shell.ResetIdleTimer();
		}

		private static readonly StringFormat WrapFormat = CreateWrapFormat();

		/// <summary>The number of lines text takes when wrapped to width ('\n' starts a line).</summary>
		public static int CalcLinesRequiredForString(Graphics g, Font font, string text, int width)
		{
			return LayoutText(g, text, new Rectangle(0, 0, width, 1), font, null, null, null, null);
		}

		/// <summary>
		/// Draws text word-wrapped in black from rc.Y, rc.Height a line; returns the Y below it.
		/// </summary>
		public static int WrapString(Graphics g, string text, Rectangle rc, Font font)
		{
			return rc.Y + rc.Height * LayoutText(g, text, Inset(rc), font, Constants.BlackBrush, null, null, null);
		}

		/// <summary>
		/// Like WrapString, but http:// and https:// words are drawn in urlFont/urlBrush and each
		/// gets a UrlInfo (drawn rectangle and address) added to urls. Returns the Y below the text.
		/// </summary>
		public static int WrapStringWithUrls(Graphics g, string text, Rectangle rc, Font font, Brush textBrush, Font urlFont, SolidBrush urlBrush, ref List<UrlInfo> urls)
		{
			return rc.Y + rc.Height * LayoutText(g, text, Inset(rc), font, textBrush, urlFont, urlBrush, urls);
		}

		private static StringFormat CreateWrapFormat()
		{
			StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
			sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			return sf;
		}

		// Text is wrapped 2 px inside the rectangle on both sides.
		private static Rectangle Inset(Rectangle rc)
		{
			rc.Inflate(-2, 0);
			return rc;
		}

		private static float MeasureWord(Graphics g, string s, Font font)
		{
			return g.MeasureString(s, font, PointF.Empty, WrapFormat).Width;
		}

		/// <summary>
		/// Lays the text out word by word (drawing it when brush is set) and returns the line count.
		/// A word wider than the whole line is cut between characters.
		/// </summary>
		private static int LayoutText(Graphics g, string text, Rectangle rc, Font font, Brush brush, Font urlFont, Brush urlBrush, List<UrlInfo> urls)
		{
			int nLines = 0;
			float space = MeasureWord(g, " ", font);
			foreach (string para in (text ?? string.Empty).Replace("\r", string.Empty).Split('\n'))
			{
				float x = rc.X;
				int y = rc.Y + nLines * rc.Height;
				nLines++;
				foreach (string word in para.Split(' ', '\t'))
				{
					if (word.Length == 0)
					{
						continue;
					}
					bool bUrl = urlFont != null && (word.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || word.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
					Font f = bUrl ? urlFont : font;
					Rectangle rcLink = Rectangle.Empty;
					float gap = x > rc.X ? space : 0;
					string rest = word;
					while (rest.Length > 0)
					{
						float w = MeasureWord(g, rest, f);
						if (x > rc.X && x + gap + w > rc.Right)
						{
							nLines++;
							y += rc.Height;
							x = rc.X;
							gap = 0;
							continue;
						}
						string piece = rest;
						if (w > rc.Width)
						{
							int n = rest.Length - 1;
							while (n > 1 && MeasureWord(g, rest.Substring(0, n), f) > rc.Width)
							{
								n--;
							}
							piece = rest.Substring(0, Math.Max(1, n));
							w = MeasureWord(g, piece, f);
						}
						x += gap;
						if (brush != null)
						{
							g.DrawString(piece, f, bUrl ? urlBrush : brush, x, y, WrapFormat);
						}
						Rectangle rcPiece = new Rectangle((int)x, y, Math.Min((int)Math.Ceiling(w), rc.Right - (int)x), rc.Height);
						rcLink = rcLink.IsEmpty ? rcPiece : Rectangle.Union(rcLink, rcPiece);
						x += w;
						gap = 0;
						rest = rest.Substring(piece.Length);
						if (rest.Length > 0)
						{
							nLines++;
							y += rc.Height;
							x = rc.X;
						}
					}
					if (bUrl && urls != null)
					{
						UrlInfo info = new UrlInfo();
						// 2 px wider each side (the inset), so a frame drawn just inside it clears the glyphs
						info.rc = Rectangle.Inflate(rcLink, 2, 0);
						info.Url = word.TrimEnd('.', ',', ';', ':', '!', '?', ')');
						urls.Add(info);
					}
				}
			}
			return nLines;
		}
	}
}
