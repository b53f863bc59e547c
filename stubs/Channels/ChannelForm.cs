// Stand-in for the channel plug-ins (separate programs on the device): one form plays every channel, shows what it was handed and offers the calls back into the program.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PEXShared.Data;
using PEXShared.Forms;
using PEXShared.Interfaces;
using PEXShared.Miscellaneous;

namespace Channels
{
	/// <summary>
	/// A channel form: its registration and what it was handed on top, an input box, the last
	/// call's result, and the calls a channel makes through Utility.CommonService in its menu.
	/// </summary>
	public class ChannelForm : BaseForm, ISearchServiceForm, IMappingServiceForm, ISupportShareContent
	{
		internal Label labelHeading = new Label();
		internal TextBox textInput = new TextBox();
		internal Label labelResult = new Label();
		internal MenuItem menuBack = new MenuItem();
		internal MenuItem menuCalls = new MenuItem();
		internal MenuItem menuFind = new MenuItem();
		internal MenuItem menuShare, menuSearch, menuMapAll, menuMapLocation, menuDirectionsTo, menuDirectionsFrom,
			menuProduct, menuCategory, menuAlert, menuUpdate;

		internal readonly string Alias;
		private readonly string shortdesc = string.Empty;
		private string shown = string.Empty;
		private string result;
		private string searchResult = string.Empty;
		private bool bChannelReady;
		private bool bSearch;

		public ChannelForm()
		{
			RegisteredPlugin rp = ExpressSettings.Instance.Plugins.Find(delegate(RegisteredPlugin p) { return p.FormType == this.GetType().FullName; });
			this.Alias = (rp != null) ? rp.Alias : this.GetType().Name;
			if (rp != null)
			{
				this.shortdesc = rp.Shortdesc;
			}
			this.Name = "ChannelForm";
			this.Text = this.shortdesc;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.labelHeading.Dock = DockStyle.Top;
			this.labelHeading.Height = 60;
			this.textInput.Dock = DockStyle.Top;
			this.textInput.KeyDown += this.textInput_KeyDown;
			this.labelResult.Dock = DockStyle.Fill;
			this.Controls.Add(this.labelResult);
			this.Controls.Add(this.textInput);
			this.Controls.Add(this.labelHeading);

			this.menuShare = this.AddCall("Share", cs => { cs.ShareContent(this, new ShareContext(this.Alias), this); return false; });
			this.menuSearch = this.AddCall("Search", cs => cs.Search(this, out this.result));
			this.menuMapAll = this.AddCall("Map all", cs =>
			{
				MapAllData data = new MapAllData();
				foreach (string place in this.textInput.Text.Split(','))
				{
					if (place.Trim() != string.Empty)
					{
						data.Locations.Add(place.Trim());
					}
				}
				return cs.MapAll(this, data);
			});
			this.menuMapLocation = this.AddCall("Map location", cs => cs.MapLocation(this, this.textInput.Text, "US"));
			this.menuDirectionsTo = this.AddCall("Directions to", cs => cs.DirectionsTo(this, this.textInput.Text, "US"));
			this.menuDirectionsFrom = this.AddCall("Directions from", cs => cs.DirectionsFrom(this, this.textInput.Text, "US"));
			this.menuProduct = this.AddCall("Product", cs => cs.DisplayProduct(this, this.textInput.Text));
			this.menuCategory = this.AddCall("Category", cs =>
			{
				bool bPurchased;
				bool bMain = cs.DisplayCategory(this, this.textInput.Text, out bPurchased);
				this.result = "purchased " + bPurchased;
				return bMain;
			});
			this.menuAlert = this.AddCall("Alert", cs => cs.DisplayAlert(this, this.textInput.Text));
			this.menuUpdate = this.AddCall(SharedStrings.Update, cs => { cs.UpdateContent(); return false; });

			this.menuBack.Text = SharedStrings.Back;
			this.menuBack.Click += delegate { this.Close(); };
			this.menuCalls.Text = SharedStrings.Menu;
			this.menuFind.Text = "Search";
			this.menuFind.Click += delegate { this.Find(); };
			MainMenu menu = new MainMenu();
			menu.MenuItems.Add(this.menuBack);
			menu.MenuItems.Add(this.menuCalls);
			this.SetMainMenu(menu);
			this.RefreshText();
		}

		// A call: its result is shown; a true result (return to the main screen) closes the channel.
		private MenuItem AddCall(string text, Func<IProvideCommonService, bool> call)
		{
			MenuItem item = new MenuItem();
			item.Text = text;
			item.Click += delegate
			{
				this.result = string.Empty;
				bool bMain = call(Utility.CommonService);
				this.labelResult.Text = text + ((this.result == string.Empty) ? string.Empty : ": " + this.result);
				if (bMain)
				{
					this.ReturnType = CommonViewType.MainForm;
					this.Close();
				}
			};
			this.menuCalls.MenuItems.Add(item);
			return item;
		}

		/// <summary>
		/// Shows the value it was handed: a story's title, a stock's symbol, a location's name.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			object value = this.GetFormProperty("TopNewsStory") ?? this.GetFormProperty("InitialStock") ?? this.GetFormProperty("InitialLocation");
			if (value != null)
			{
				NewsItem story = value as NewsItem;
				StockItem stock = value as StockItem;
				LocationItem location = value as LocationItem;
				this.shown = (story != null) ? story.Title : (stock != null) ? stock.Symbol
					: (location != null) ? location.LocationDesc : Convert.ToString(value);
				this.RefreshText();
			}
			base.OnLoad(e);
		}

		private void RefreshText()
		{
			this.labelHeading.Text = this.Alias + " - " + this.shortdesc + "\n" + this.shown;
		}

		private void textInput_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return && this.bSearch)
			{
				e.Handled = true;
				this.Find();
			}
		}

		private void Find()
		{
			this.searchResult = this.textInput.Text;
			this.Close();
		}

		// Its first showing is its first activation: under Xvfb with no window manager Mono raises
		// no Activated.
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (!this.bChannelReady && Utility.CommonService != null)
			{
				this.bChannelReady = true;
				Utility.CommonService.ChannelFormReady(this.Alias, this);
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (!e.Cancel && this.bChannelReady)
			{
				this.bChannelReady = false;
				Utility.CommonService.ChannelFormClosing(this);
			}
		}

		// Shows the form modally on what it was given; the result says where to return.
		private CommonViewType ShowModal(string shown)
		{
			this.shown = shown;
			this.RefreshText();
			this.ShowDialog();
			this.Dispose();
			return this.ReturnType;
		}

		#region ISearchServiceForm, IMappingServiceForm

		public string Search()
		{
			this.bSearch = true;
			this.Menu.MenuItems.Remove(this.menuCalls);
			this.Menu.MenuItems.Add(this.menuFind);
			this.ShowModal(string.Empty);
			return this.searchResult;
		}

		public CommonViewType GetReturnType()
		{
			return this.ReturnType;
		}

		public CommonViewType MapAll(MapAllData data)
		{
			return this.ShowModal(data.ToString());
		}

		public CommonViewType MapAddress(string location, string cc)
		{
			return this.ShowModal(location);
		}

		public CommonViewType RouteAddress(string location, string cc, bool to)
		{
			return this.ShowModal((to ? "to " : "from ") + location);
		}

		#endregion

		#region ISupportShareContent

		public string ProvideEmailBody()
		{
			return "<Name> thinks you would like this from " + SharedStrings.AppName + " " + this.Alias + ": " + this.shown + "\n<Message>";
		}

		public string ProvideEmailSubject()
		{
			return SharedStrings.AppName + " " + this.Alias;
		}

		public string ProvideSmsMessage()
		{
			return "<Name>: " + this.shown + " <Message>";
		}

		#endregion
	}
}
