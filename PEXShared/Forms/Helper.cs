using System.Windows.Forms;
using PEXShared.Data;

namespace PEXShared.Forms
{
	/// <summary>
	/// Opens the shared library's own forms: settings, About and the product catalog.
	/// </summary>
	public static class Helper
	{
		public static void ShowPexSettingsForm(Form owner)
		{
			using (SettingsForm form = new SettingsForm())
			{
				form.ShowDialog(owner);
			}
		}

		public static void ShowPexAboutForm(Form owner)
		{
			using (AboutForm form = new AboutForm())
			{
				form.ShowDialog(owner);
			}
		}

		/// <summary>
		/// The catalog of the Extras tile's category ("0" games, "1" ringtones, "2" more); true
		/// (and bQuitApp) when the user left for the main screen.
		/// </summary>
		public static bool ShowPexCatalogForm(string formId, out bool bQuitApp)
		{
			CatalogCategory category = CatalogSettings.Instance.Categories.Find(delegate(CatalogCategory c) { return c.ID == formId; });
			if (category == null)
			{
				category = new CatalogCategory();
				category.ID = formId;
				category.Name = (formId == "0") ? SharedStrings.GAMES : (formId == "1") ? SharedStrings.RINGTONES : SharedStrings.MORE;
			}
			bool bPurchased;
			bQuitApp = ShowPexCatalogForm(category, out bPurchased);
			return bQuitApp;
		}

		/// <summary>
		/// The items of a category; bPurchased is true when one was bought.
		/// </summary>
		public static bool ShowPexCatalogForm(CatalogCategory category, out bool bPurchased)
		{
			return Show(new CatalogForm(category, null), out bPurchased);
		}

		/// <summary>
		/// One product; true (and bQuitApp) when the user left for the main screen.
		/// </summary>
		public static bool ShowPexCatalogForm(CatalogItem item, out bool bQuitApp)
		{
			bool bPurchased;
			bQuitApp = Show(new CatalogForm(null, item), out bPurchased);
			return bQuitApp;
		}

		private static bool Show(CatalogForm form, out bool bPurchased)
		{
			using (form)
			{
				form.ShowDialog();
				bPurchased = form.bPurchased;
				return form.ReturnType == BaseForm.CommonViewType.MainForm;
			}
		}
	}
}
