using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PEXShared.Miscellaneous
{
	/// <summary>
	/// Screen and device facts, DPI scaling, and the properties file DraroDor.properties that lies
	/// beside the program (one key=value a line).
	/// </summary>
	public static class Configuration
	{
		private static float scaleX = 1f;
		private static float scaleY = 1f;
		private static int screenWidth;
		private static int screenHeight;
		private static Dictionary<string, string> properties;

		public static bool IsAppActive { get; set; }

		/// <summary>
		/// The quirks of a handset with a 320x240 landscape screen apply.
		/// </summary>
		public static bool UseMotoQLogic
		{
			get { return screenWidth == 320 && screenHeight == 240; }
		}

		public static bool IsLandscapeScreen
		{
			get { return screenWidth > screenHeight; }
		}

		/// <summary>
		/// A Pocket PC has a touch screen; here a pointing device stands for it.
		/// </summary>
		public static bool IsPocketPC
		{
			get { return SystemInformation.MousePresent; }
		}

		public static string ProgramFolder
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}

		/// <summary>
		/// The folder of the saved settings and caches, beside the program.
		/// </summary>
		internal static string CacheFolder
		{
			get { return Path.Combine(ProgramFolder, "cache"); }
		}

		internal static void SetScreenSize(int width, int height)
		{
			screenWidth = width;
			screenHeight = height;
		}

		public static void InitializeDPI(float dpiX, float dpiY)
		{
			scaleX = dpiX / 96f;
			scaleY = dpiY / 96f;
		}

		public static int ScaleX(int x)
		{
			return (int)(x * scaleX);
		}

		public static int ScaleY(int y)
		{
			return (int)(y * scaleY);
		}

		/// <summary>
		/// The value of a key of the properties file, or "" when the key is absent.
		/// </summary>
		public static string GetProperty(string name)
		{
			if (properties == null)
			{
				Dictionary<string, string> read = new Dictionary<string, string>();
				string file = Path.Combine(ProgramFolder, "DraroDor.properties");
				if (File.Exists(file))
				{
					foreach (string line in File.ReadAllLines(file))
					{
						int eq = line.IndexOf('=');
						if (eq > 0 && !line.StartsWith("#"))
						{
							read[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
						}
					}
				}
				properties = read;
			}
			string value;
			return properties.TryGetValue(name, out value) ? value : string.Empty;
		}

		/// <summary>
		/// Deletes the packages an earlier upgrade left in the upgrades folder.
		/// </summary>
		public static void CleanupExpressCabFile()
		{
			string folder = Path.Combine(ProgramFolder, "upgrades");
			if (Directory.Exists(folder))
			{
				foreach (string file in Directory.GetFiles(folder))
				{
					try
					{
						File.Delete(file);
					}
					catch (IOException)
					{
					}
				}
			}
		}
	}
}
