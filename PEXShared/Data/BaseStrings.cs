using System.Globalization;
using System.Resources;

namespace PEXShared.Data
{
	/// <summary>
	/// Base of the keyed string tables: each project's Properties/Resources.resx, looked up in the
	/// language that ExpressSettings.Language names at the time of each lookup.
	/// </summary>
	public class BaseStrings
	{
		public static event LocaleChanged LocaleChanged;

		protected string resourceProject;
		private ResourceManager resources;

		protected void LoadResources(string language)
		{
			this.resources = new ResourceManager(this.resourceProject + ".Properties.Resources", this.GetType().Assembly);
			this.resources.GetResourceSet(CultureOf(language), true, true);
		}

		/// <summary>
		/// The text of a key in the current language, or the key itself when no table holds it.
		/// </summary>
		protected string GetString(string key)
		{
			return this.resources.GetString(key, CultureOf(ExpressSettings.Language)) ?? key;
		}

		private static CultureInfo CultureOf(string language)
		{
			try
			{
				return CultureInfo.GetCultureInfo(language);
			}
			catch (CultureNotFoundException)
			{
				return CultureInfo.InvariantCulture;
			}
		}

		/// <summary>
		/// Tells the program that the language changed, so it shows its texts again.
		/// </summary>
		internal static void OnLocaleChanged()
		{
			if (LocaleChanged != null)
			{
				LocaleChanged();
			}
		}
	}
}
