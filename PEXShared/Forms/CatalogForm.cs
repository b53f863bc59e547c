using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PEXShared.Data;
using PEXShared.Miscellaneous;

namespace PEXShared.Forms
{
	/// <summary>
	/// The product catalog: a category's items, and a product's name, description, price and Buy.
	/// </summary>
	internal class CatalogForm : BaseForm
	{
		/// <summary>
		/// The category's items, or null when the form shows one product only.
		/// </summary>
		internal readonly List<CatalogItem> Items;
		internal ListBox lbItems = new ListBox();
		internal Label lblName = new Label();
		internal Label lblPrice = new Label();
		internal Label lblDescription = new Label();
		private Panel pnlProduct = new Panel();
		private MenuItem menuItemBuy;
		private string strListTitle;

		/// <summary>
		/// The product on screen, or null while the list shows.
		/// </summary>
		internal CatalogItem Product;
		internal bool bPurchased;

		/// <summary>
		/// With a category, its items; with a product (category null), that product.
		/// </summary>
		internal CatalogForm(CatalogCategory category, CatalogItem product)
		{
			this.Name = "CatalogForm";
			this.ClientSize = new Size(240, 294);
			this.StartPosition = FormStartPosition.CenterParent;
			this.lbItems.Dock = DockStyle.Fill;
			this.lbItems.Font = Constants.FontNormal;
			this.lbItems.MouseClick += delegate(object sender, MouseEventArgs e)
			{
				if (this.lbItems.IndexFromPoint(e.Location) >= 0)
				{
					this.OpenSelected();
				}
			};
			this.lbItems.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Return)
				{
					this.OpenSelected();
				}
			};
			this.lblName.Font = Constants.FontBold;
			this.lblPrice.Font = Constants.FontNormal;
			this.lblDescription.Font = Constants.FontNormal;
			this.lblName.Dock = this.lblPrice.Dock = DockStyle.Top;
			this.lblDescription.Dock = DockStyle.Fill;
			this.pnlProduct.Dock = DockStyle.Fill;
			this.pnlProduct.BackColor = Color.White;
			this.pnlProduct.Padding = new Padding(4);
			this.pnlProduct.Controls.Add(this.lblDescription);
			this.pnlProduct.Controls.Add(this.lblPrice);
			this.pnlProduct.Controls.Add(this.lblName);
			this.Controls.Add(this.pnlProduct);
			this.Controls.Add(this.lbItems);

			MainMenu menu = new MainMenu();
			menu.MenuItems.Add(SharedStrings.Back, delegate { this.Back(); });
			MenuItem menuItemMenu = menu.MenuItems.Add(SharedStrings.Menu);
			this.menuItemBuy = menuItemMenu.MenuItems.Add(SharedStrings.Buy, delegate { this.Buy(); });
			menuItemMenu.MenuItems.Add(SharedStrings.DraroDor, delegate
			{
				this.ReturnType = CommonViewType.MainForm;
				this.Close();
			});
			this.SetMainMenu(menu);

			if (category != null)
			{
				this.strListTitle = (category.Name != string.Empty) ? category.Name : SharedStrings.AppName;
				ChannelManagement.TrackAction("CATALOG", "OPEN_" + category.ID);
				this.Items = CatalogSettings.Instance.Items.FindAll(delegate(CatalogItem c) { return c.CategoryID == category.ID; });
				foreach (CatalogItem item in this.Items)
				{
					this.lbItems.Items.Add(item.Name + "  " + item.Price);
				}
				if (this.Items.Count > 0)
				{
					this.lbItems.SelectedIndex = 0;
				}
			}
			this.ShowProduct(product);
		}

		/// <summary>
		/// Shows the product, or the list with its title when product is null.
		/// </summary>
		internal void ShowProduct(CatalogItem product)
		{
			this.Product = product;
			this.Text = (product != null) ? product.Name : this.strListTitle;
			if (product != null)
			{
				ChannelManagement.TrackAction("CATALOG", "OPEN_" + product.ID);
				this.lblName.Text = product.Name;
				this.lblPrice.Text = SharedStrings.Price + ": " + product.Price;
				this.lblDescription.Text = product.Description;
			}
			this.pnlProduct.Visible = product != null;
			this.lbItems.Visible = product == null;
			this.menuItemBuy.Enabled = product != null;
			if (product == null)
			{
				this.lbItems.Focus();
			}
		}

		private void OpenSelected()
		{
			if (this.lbItems.SelectedIndex >= 0)
			{
				this.ShowProduct(this.Items[this.lbItems.SelectedIndex]);
			}
		}

		/// <summary>
		/// From a product opened from the list, back to the list; else closes.
		/// </summary>
		internal void Back()
		{
			if (this.Product != null && this.Items != null)
			{
				this.ShowProduct(null);
			}
			else
			{
				this.Close();
			}
		}

		/// <summary>
		/// Asks the store to bill the product; only a paid answer records the purchase.
		/// </summary>
		internal void Buy()
		{
			if (this.Product == null)
			{
				return;
			}
			if (StoreBilling.BillingService.Purchase(this.Product.ID))
			{
				PremiumSettings.Instance.AddPurchase(this.Product.ID);
				PremiumSettings.SaveToCache();
				this.bPurchased = true;
				MessageBox.Show(SharedStrings.PurchaseComplete, SharedStrings.AppName);
			}
			else
			{
				MessageBox.Show(SharedStrings.PurchaseFailed, SharedStrings.AppName);
			}
		}
	}
}
