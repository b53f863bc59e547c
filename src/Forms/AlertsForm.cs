/*
 * Shows stored alerts in two views inside one form: a list (rlAlerts, fed by alertsHandler) and a
 * single-alert viewer (ctrlAlertsViewer). SetViewType switches between them, and each switch hides
 * both views, rebuilds the command bar and the soft-key menu, and records ViewType. A close
 * request made in the single-alert view is cancelled and turned into a return to the list. Setting
 * ViewType to DraroDor or Extras before calling Close lets the form actually close. An update runs
 * through ProxyControl, and while it is non-null, closing and further updates are refused. When
 * the request completes, the response is processed and the list is reloaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Forms;
using PEXShared.Controls;
using PEXShared.Data;
using PEXShared.Forms;
using PEXShared.Miscellaneous;
using DraroDor.Controls;
using DraroDor.Handler_Support;
using PEXShared.Interfaces;

namespace DraroDor.Forms
{
	internal class AlertsForm : PEXShared.Forms.BaseForm
	{
		/// <summary>
		/// Alerts and Alert are the only values SetViewType lays out. DraroDor and Extras are set
		/// just before Close, so that AlertsForm_Closing does not turn the close into a Back.
		/// </summary>
		public enum ViewTypes
		{
			DraroDor = 0,
			Alerts,
			Alert,
			Extras
		}

		/// <summary>
		/// Command bar item IDs, matched in CommandBar_CommandBarItemClicked. Each value must
		/// differ, because the switch routes on e.Item.ID alone.
		/// </summary>
		private const int CMDBAR_DRARODOR = 1;
		private const int CMDBAR_UPDATE = 2;
		private const int CMDBAR_VIEWPRODUCT = 3;
		private const int CMDBAR_VIEWCHANNEL = 4;
		private const int CMDBAR_BACK = 5;
		private const int CMDBAR_DELETE = 6;
		private const int CMDBAR_DIAL = 7;
		private const int CMDBAR_URL = 8;

		/// <summary>
		/// Set on the first activation, so ChannelFormReady is sent once. AlertsForm_Closing only
		/// calls ChannelFormClosing when this is set.
		/// </summary>
		protected bool bChannelReady;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemUpdate;
		private System.Windows.Forms.MenuItem menuItemMenu;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemDraroDor;
		private System.Windows.Forms.MenuItem menuItemSettings;
		public DraroDor.Controls.AlertViewerControl ctrlAlertsViewer;
		private PEXShared.Controls.RenderedListControl rlAlerts;
		private System.Windows.Forms.MainMenu alertsMenu;
		private System.Windows.Forms.MenuItem menuItemBack;
		private System.Windows.Forms.MenuItem menuItemAlertMenu;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.MenuItem menuDeleteSeparator;
		private System.Windows.Forms.MenuItem menuItemDraroDor1;
		private System.Windows.Forms.MenuItem menuItemSettings1;
		private System.Windows.Forms.MenuItem menuItemAbout1;
		private PEXShared.Controls.TuxedoCommandBar CommandBar;
		private System.Windows.Forms.MenuItem menuItemViewChannel;
		private System.Windows.Forms.MenuItem menuActionSeparator;
		private System.Windows.Forms.MenuItem menuItemViewProduct;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemDial;
		private System.Windows.Forms.MenuItem menuItemURL;

		/// <summary>
		/// Supplies the items that rlAlerts renders. It is reloaded after a delete and after an
		/// update completes.
		/// </summary>
		private AlertsListHandler alertsHandler = new AlertsListHandler();
		/// <summary>
		/// Created here rather than in InitializeComponent. The constructor docks it at the top and
		/// adds it to Controls.
		/// </summary>
		private VerticalTickerControl AdsBanner = new VerticalTickerControl();

		/// <summary>
		/// Starts as the list view. The constructor changes it to Alert when it is given an item,
		/// and Load applies it.
		/// </summary>
		public AlertsForm.ViewTypes ViewType = AlertsForm.ViewTypes.Alerts;

		/// <summary>
		/// A null item opens the list, and a non-null one opens straight into that alert.
		/// InitializeComponent must run first because everything after it uses the controls. The
		/// view is only recorded here and laid out later, in AlertsForm_Load.
		/// </summary>
		public AlertsForm( AlertItem item )
		{
			this.InitializeComponent();
			this.LocalizeForm();
			this.HelpURL = "DraroDor-Extras.htm";
			this.rlAlerts.SupportRenderedListHandler = this.alertsHandler;
			this.rlAlerts.ListItemSelected += new ListItemSelected(this.rlAlerts_ListItemSelected);

			this.AdsBanner.EventTickerClicked += new EventTickerClicked(this.AdsBanner_EventTickerClicked);
			this.AdsBanner.EventTickerChanged += new EventTickerChanged(this.AdsBanner_EventTickerChanged);
			this.AdsBanner.Dock = DockStyle.Top;
			// The 240 width matches the ClientSize set in InitializeComponent, and the height
			// comes from the ticker control.
			this.AdsBanner.Size = new Size( 240, VerticalTickerControl.TickerHeight );
			this.Controls.Add( this.AdsBanner );

			if (item != null)
			{
				this.ctrlAlertsViewer.Item = item;
				this.ViewType = AlertsForm.ViewTypes.Alert;
			}
			this.CommandBar.CommandBarItemClicked += new CommandBarItemClicked(this.CommandBar_CommandBarItemClicked);
			base.InitializeTitleBarCommandBar( this.CommandBar );
			this.UpdateAdBanner();
		}

		/// <summary>
		/// InitializeComponent leaves every menu text empty, and this fills them in. For the Alert
		/// view, SetViewType later overwrites the text of the action item with the alert's
		/// UrlLabel.
		/// </summary>
		private void LocalizeForm()
		{
			this.menuItemUpdate.Text = SharedStrings.Update;
			this.menuItemMenu.Text = SharedStrings.Menu;
			this.menuItemDraroDor.Text = SharedStrings.DraroDor;
			this.menuItemSettings.Text = SharedStrings.ExpressSettings;
			this.menuItemAbout.Text = SharedStrings.AboutExpress;
			this.menuItemHelp.Text = SharedStrings.Help;
			this.menuItemBack.Text = SharedStrings.Back;
			this.menuItemAlertMenu.Text = SharedStrings.Menu;
			this.menuItemViewProduct.Text = Data.Strings.ViewProduct;
			this.menuItemViewChannel.Text = Data.Strings.ViewChannel;
			this.menuItemDial.Text = SharedStrings.Dial;
			this.menuItemURL.Text = SharedStrings.URL;
			this.menuItemDelete.Text = SharedStrings.Delete;
			this.menuItemDraroDor1.Text = SharedStrings.DraroDor;
			this.menuItemSettings1.Text = SharedStrings.ExpressSettings;
			this.menuItemAbout1.Text = SharedStrings.AboutExpress;
			this.Text = SharedStrings.AppName;
		}

		private void AlertsForm_Activated( object sender, EventArgs e )
		{
			Configuration.IsAppActive = true;
			if (!this.bChannelReady)
			{
				this.bChannelReady = true;
				IProvideCommonService ics = Utility.CommonService;
				if (ics != null)
				{
					ics.ChannelFormReady( "ALERTS", this );
				}
			}
		}

		private void AlertsForm_Deactivate( object sender, EventArgs e )
		{
			Configuration.IsAppActive = false;
		}

		/// <summary>
		/// Lays out the view chosen in the constructor, once the form is loading and its controls
		/// exist.
		/// </summary>
		private void AlertsForm_Load( object sender, EventArgs e )
		{
			this.SetViewType( this.ViewType );
			Utility.AddMenuHack( this );
		}

		/// <summary>
		/// Switching to the list view first means the Alert case in AlertsForm_Closing no longer
		/// applies.
		/// </summary>
		public override void CloseEx()
		{
			this.SetViewType( AlertsForm.ViewTypes.Alerts );
			base.CloseEx();
		}

		/// <summary>
		/// There are three outcomes. If an update is pending, the close is refused. If the Alert
		/// view is showing, the close acts as Back: the form returns to the list and the close is
		/// cancelled. Otherwise the form closes, and the common service is told only if
		/// ChannelFormReady was sent earlier.
		/// </summary>
		private void AlertsForm_Closing( object sender, CancelEventArgs e )
		{
			if (base.ProxyControl != null)
			{
				e.Cancel = true;
			}
			else
			{
				switch (this.ViewType)
				{
					case AlertsForm.ViewTypes.Alert:
						this.SetViewType( AlertsForm.ViewTypes.Alerts );
						e.Cancel = true;
						break;
				}
				if (!e.Cancel)
				{
					IProvideCommonService ics = Utility.CommonService;
					if (ics != null)
					{
						if (this.bChannelReady)
						{
							ics.ChannelFormClosing( this );
						}
					}
				}
			}
		}

		/// <summary>
		/// KeyPreview is on, so arrow keys go to the form first and are offered to the active
		/// control. Only when the control cannot move does focus change. Up or Left goes from the
		/// command bar to the visible view, and from the view to the banner if it is visible. Down
		/// or Right goes from the banner to the view, and from the view to the command bar.
		/// </summary>
		private void AlertsForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Up)
			{
				if (!this.ActiveControl.MoveUp())
				{
					if (this.ActiveControl == this.CommandBar)
					{
						this.SetActiveControlByViewType();
					}
					else if (this.AdsBanner.Visible)
					{
						this.ActiveControl = this.AdsBanner;
					}
				}
			}
			else if (e.KeyCode == Keys.Down)
			{
				if (!this.ActiveControl.MoveDown())
				{
					if (this.ActiveControl == this.AdsBanner)
					{
						this.SetActiveControlByViewType();
					}
					else if (this.ActiveControl != this.CommandBar)
					{
						this.ActiveControl = this.CommandBar;
					}
				}
			}
			else if (e.KeyCode == Keys.Left)
			{
				if (!this.ActiveControl.MoveLeft(false))
				{
					if (this.ActiveControl == this.CommandBar)
					{
						this.SetActiveControlByViewType();
					}
					else if (this.AdsBanner.Visible)
					{
						this.ActiveControl = this.AdsBanner;
					}
				}
			}
			else if (e.KeyCode == Keys.Right)
			{
				if (!this.ActiveControl.MoveRight(false))
				{
					if (this.ActiveControl == this.AdsBanner)
					{
						this.SetActiveControlByViewType();
					}
					else if (this.ActiveControl != this.CommandBar)
					{
						this.ActiveControl = this.CommandBar;
					}
				}
			}
			else if (e.KeyCode == Keys.Return)
			{
				this.ActiveControl.Action();
			}
			else
			{
				this.ActiveControl.HandleKey( e );
			}
		}

		/// <summary>
		/// Focus moves to the command bar first, then the ID is routed to the same handler the menu
		/// uses. CMDBAR_DRARODOR calls Close without setting ViewType, and that item is only added
		/// in the Alerts view.
		/// </summary>
		private void CommandBar_CommandBarItemClicked( object sender, TuxedoCommandBarEventArgs e )
		{
			if (this.ActiveControl != this.CommandBar)
			{
				this.ActiveControl = this.CommandBar;
			}

			switch (e.Item.ID)
			{
				case CMDBAR_DRARODOR:
					this.Close();
					break;
				case CMDBAR_UPDATE:
					this.menuItemUpdate_Click( this, null );
					break;
				case CMDBAR_BACK:
					this.menuItemBack_Click(this, null);
					break;
				case CMDBAR_DELETE:
					this.menuItemDelete_Click(this, null);
					break;
				case CMDBAR_VIEWPRODUCT:
					this.menuItemViewProduct_Click(this, null);
					break;
				case CMDBAR_VIEWCHANNEL:
					this.menuItemViewChannel_Click(this, null);
					break;
				case CMDBAR_DIAL:
					this.menuItemDial_Click(this, null);
					break;
				case CMDBAR_URL:
					this.menuItemURL_Click(this, null);
					break;
			}
		}

		/// <summary>
		/// Entries that are not AlertItem are ignored. A selected alert is loaded into the viewer
		/// before the switch, because the Alert layout reads its Url and UrlType.
		/// </summary>
		private void rlAlerts_ListItemSelected( object sender, RenderedListEventArgs e )
		{
			AlertItem ai = e.Item as AlertItem;
			if (ai != null)
			{
				this.ctrlAlertsViewer.Item = ai;
				this.SetViewType( AlertsForm.ViewTypes.Alert );
			}
		}

		/// <summary>
		/// Does nothing while a request is already running. It clears DailyLastUpdated to
		/// DateTime.MinValue, then docks a progress control at the bottom. That control raises
		/// ProxyRequestCompleted when the request finishes.
		/// </summary>
		private void menuItemUpdate_Click( object sender, EventArgs e )
		{
			if (this.ProxyControl != null)
			{
				return;
			}
			PEXShared.Server.Supercall.SupercallProxyServer spcs = new PEXShared.Server.Supercall.SupercallProxyServer( true );
			if (spcs != null)
			{
				ExpressSettings.DailyLastUpdated = DateTime.MinValue;
				this.ProxyControl = new PEXShared.Server.ProxyServerProgressControl( this, spcs );
				if (this.ProxyControl != null)
				{
					this.ProxyControl.Dock = DockStyle.Bottom;
					this.ProxyControl.ProxyRequestCompleted += new PEXShared.Server.ProxyRequestCompleted( this.ProxyControl_RequestCompleted );
					this.Controls.Add( this.ProxyControl );
				}
			}
		}

		/// <summary>
		/// Setting ViewType to DraroDor means AlertsForm_Closing does not treat the close as a
		/// Back, and the form really closes.
		/// </summary>
		private void menuItemDraroDor_Click( object sender, EventArgs e )
		{
			this.ViewType = AlertsForm.ViewTypes.DraroDor;
			this.Close();
		}

		private void menuItemViewChannel_Click( object sender, EventArgs e )
		{
			string uri = this.ctrlAlertsViewer.Item.Url;
			uri = uri.Replace("channel://", string.Empty);			
			MainForm.Instance.RequestChannelFormOnClose(uri);
			this.menuItemDraroDor_Click(this, null);
		}

		private void menuItemViewProduct_Click( object sender, EventArgs e )
		{
			CatalogItem ci = null;

			//Get desired item id
			string uri = this.ctrlAlertsViewer.Item.Url;
			uri = uri.Replace( "product://", string.Empty );
			
			//Find item in catalog list
			for (int i = 0; i < CatalogSettings.Instance.Items.Count; i++)
			{
				if ( CatalogSettings.Instance.Items[i].ID == uri )
				{
					ci = CatalogSettings.Instance.Items[i];
					break;
				}
			}

			//Issue request
			if ( ci != null)
			{
				MainForm.Instance.RequestProductFormOnClose( uri );
				this.menuItemDraroDor_Click(this, null);

			}
			else
			{
				MessageBox.Show( Data.Strings.ProductNotAvailable ); 
			}
		}

		/// <summary>
		/// The settings form can change ShowToolbar, so the command bar's visibility is reapplied
		/// afterwards.
		/// </summary>
		private void menuItemSettings_Click( object sender, EventArgs e )
		{
			PEXShared.Forms.Helper.ShowPexSettingsForm( this );
			this.CommandBar.Visible = ExpressSettings.ShowToolbar;
		}

		private void menuItemAbout_Click( object sender, EventArgs e )
		{
			PEXShared.Forms.Helper.ShowPexAboutForm( this );
		}

		private void menuItemDial_Click( object sender, EventArgs e )
		{
			string phone = this.ctrlAlertsViewer.Item.Url;
			phone = phone.Replace("phone://", string.Empty);			
			Utility.Dial( phone );
		}

		/// <summary>
		/// The URL is passed through unchanged, with no scheme stripped.
		/// </summary>
		private void menuItemURL_Click( object sender, EventArgs e )
		{
			Utility.BrowseToURL( this.ctrlAlertsViewer.Item.Url );
		}

		/// <summary>
		/// After the removal and reload, Close runs. In the Alert view, AlertsForm_Closing turns
		/// that into a return to the refreshed list.
		/// </summary>
		private void menuItemDelete_Click( object sender, EventArgs e )
		{
			// The deleted item is the one the viewer shows.
			AlertItem ali = this.ctrlAlertsViewer.Item;
			if (ali == null)
			{
				return;
			}
			AlertSettings.Instance.Items.Remove( ali );
			this.alertsHandler.Reload();
			this.Close();
		}

		/// <summary>
		/// In the Alert view, AlertsForm_Closing cancels this close and shows the list instead.
		/// </summary>
		private void menuItemBack_Click( object sender, EventArgs e )
		{
			this.Close();
		}

		/// <summary>
		/// The server is read from ProxyControl before the control is disposed. ProxyControl is
		/// nulled so that closing and Update work again. HideAll cleared the command bar, so
		/// SetViewType rebuilds it for the current view.
		/// </summary>
		private void ProxyControl_RequestCompleted( object sender )
		{
			PEXShared.Server.Supercall.SupercallProxyServer spcs = (PEXShared.Server.Supercall.SupercallProxyServer)this.ProxyControl.ProxyServer;
			this.HideAll();
			this.Controls.Remove( this.ProxyControl );
			this.ProxyControl.Dispose();
			this.ProxyControl = null;
			spcs.ProcessResponse();
			this.alertsHandler.Reload();
			this.SetViewType( this.ViewType );
		}

		/// <summary>
		/// Focuses whichever view is visible. If neither is visible, focus stays as it is.
		/// </summary>
		private void SetActiveControlByViewType()
		{
			if (this.rlAlerts.Visible)
			{
				this.ActiveControl = this.rlAlerts;
			}
			else if (this.ctrlAlertsViewer.Visible)
			{
				this.ActiveControl = this.ctrlAlertsViewer;
			}
		}

		/// <summary>
		/// The command bar items are cleared too, so each SetViewType call starts from an empty
		/// bar.
		/// </summary>
		private void HideAll()
		{
			this.rlAlerts.Visible = false;
			this.ctrlAlertsViewer.Visible = false;
			this.CommandBar.Clear();
			this.CommandBar.Visible = false;
		}

		/// <summary>
		/// In the Alert view, ctrlAlertsViewer.Item must be non-null. The command bar gets at most
		/// one action item, then Back and Delete. The menu gets at most one action item and a
		/// separator, then Delete, a separator, DraroDor, Settings and About.
		/// </summary>
		private void SetViewType( AlertsForm.ViewTypes vt )
		{
			this.HideAll();
			switch (vt)
			{
				case AlertsForm.ViewTypes.Alerts:
					this.SetMainMenu( this.mainMenu );
					this.CommandBar.AddItem( new TuxedoCommandBarItem( SharedStrings.DraroDor, CMDBAR_DRARODOR ) );
					this.CommandBar.AddItem( new TuxedoCommandBarItem( SharedStrings.Update, CMDBAR_UPDATE ) );
					this.CommandBar.Visible = ExpressSettings.ShowToolbar;
					this.ActiveControl = this.rlAlerts;
					this.rlAlerts.Visible = true;
					break;
				case AlertsForm.ViewTypes.Alert:
					this.SetMainMenu( this.alertsMenu );
					// This removes the full list InitializeComponent added, so only items that fit
					// the current alert are shown.
					this.menuItemAlertMenu.MenuItems.Clear();
					if (this.ctrlAlertsViewer.Item.UrlType == AlertItem.AlertUrlType.Single)
					{
						// IndexOf returning 0 means the URL starts with the scheme. A Single alert
						// with any other URL gets no action item.
						if (this.ctrlAlertsViewer.Item.Url.IndexOf("product://") == 0)
						{
							this.CommandBar.AddItem(new TuxedoCommandBarItem(this.ctrlAlertsViewer.Item.UrlLabel, CMDBAR_VIEWPRODUCT));

							this.menuItemViewProduct.Text = this.ctrlAlertsViewer.Item.UrlLabel;
							this.menuItemAlertMenu.MenuItems.Add(this.menuItemViewProduct);
							this.menuItemAlertMenu.MenuItems.Add(this.menuActionSeparator);
						}
					}
					else if (this.ctrlAlertsViewer.Item.UrlType == AlertItem.AlertUrlType.Channel)
					{
						if (this.ctrlAlertsViewer.Item.Url.IndexOf("channel://") == 0)
						{
							this.CommandBar.AddItem(new TuxedoCommandBarItem(this.ctrlAlertsViewer.Item.UrlLabel, CMDBAR_VIEWCHANNEL));

							this.menuItemViewChannel.Text = this.ctrlAlertsViewer.Item.UrlLabel;
							this.menuItemAlertMenu.MenuItems.Add(this.menuItemViewChannel);
							this.menuItemAlertMenu.MenuItems.Add(this.menuActionSeparator);
						}
					}
					else if (this.ctrlAlertsViewer.Item.UrlType == AlertItem.AlertUrlType.Phone)
					{
						this.CommandBar.AddItem(new TuxedoCommandBarItem(this.ctrlAlertsViewer.Item.UrlLabel, CMDBAR_DIAL));

						this.menuItemDial.Text = this.ctrlAlertsViewer.Item.UrlLabel;
						this.menuItemAlertMenu.MenuItems.Add(this.menuItemDial);
						this.menuItemAlertMenu.MenuItems.Add(this.menuActionSeparator);
					}
					else if (this.ctrlAlertsViewer.Item.UrlType == AlertItem.AlertUrlType.URL)
					{
						this.CommandBar.AddItem(new TuxedoCommandBarItem(this.ctrlAlertsViewer.Item.UrlLabel, CMDBAR_URL));

						this.menuItemURL.Text = this.ctrlAlertsViewer.Item.UrlLabel;
						this.menuItemAlertMenu.MenuItems.Add(this.menuItemURL);
						this.menuItemAlertMenu.MenuItems.Add(this.menuActionSeparator);
					}
					this.CommandBar.AddItem(new TuxedoCommandBarItem(SharedStrings.Back, CMDBAR_BACK));					
					this.CommandBar.AddItem(new TuxedoCommandBarItem(SharedStrings.Delete, CMDBAR_DELETE));
					this.CommandBar.Visible = ExpressSettings.ShowToolbar;
					this.menuItemAlertMenu.MenuItems.Add(this.menuItemDelete);
					this.menuItemAlertMenu.MenuItems.Add(this.menuDeleteSeparator);
					this.menuItemAlertMenu.MenuItems.Add(this.menuItemDraroDor1);
					this.menuItemAlertMenu.MenuItems.Add(this.menuItemSettings1);
					this.menuItemAlertMenu.MenuItems.Add(this.menuItemAbout1);
					this.ActiveControl = this.ctrlAlertsViewer;
					this.ctrlAlertsViewer.Visible = true;
					break;
				default:
					break;
			}
			// ViewType is set even for views this method does not lay out, such as DraroDor or
			// Extras, so whatever handles the close can read it.
			this.ViewType = vt;
		}

		/// <summary>
		/// Does nothing when ShowBannerAds is off. Otherwise it resets the cache cursor, collects
		/// ads until GetNextBannerAd returns null, and shows the banner only if at least one ad was
		/// found.
		/// </summary>
		private void UpdateAdBanner()
		{
			//Load the ads into the AdServer and ready for action!
			if (ExpressSettings.ShowBannerAds)
			{
				List<ISupportGetTickerText> bannerAds = new List<ISupportGetTickerText>();
				AdvertisingItem ai;

				AdvertisingCache.ResetBannerAds();
				while ( ( ai = AdvertisingCache.GetNextBannerAd() ) != null)
				{
					bannerAds.Add( ai );
				}
				if (bannerAds.Count > 0)
				{
					this.AdsBanner.LoadMessageList(bannerAds, true);
					this.AdsBanner.Start();
					this.AdsBanner.Visible = true;
				}
				else
				{
					this.AdsBanner.Visible = false;
				}
			}
		}

		/// <summary>
		/// Action reports through requestForm whether another form should open. If it should,
		/// ViewType is set to Extras so that the close goes through. If not, focus returns to this
		/// form.
		/// </summary>
		private void AdsBanner_EventTickerClicked(object sender, object key)
		{
			AdvertisingItem item = key as AdvertisingItem;
			if (item != null)
			{
				bool requestForm = false;
				item.Action(out requestForm);
				if (requestForm == true)
				{
					this.ViewType = AlertsForm.ViewTypes.Extras;
					this.Close();
				}
				else
				{
					this.Activate();
				}
			}
		}

		/// <summary>
		/// Records an impression for each ad as it is shown in the ticker.
		/// </summary>
		private void AdsBanner_EventTickerChanged(object sender, object key)
		{
			AdvertisingItem item = key as AdvertisingItem;
			if (item != null)
			{
				item.Impression();
			}
		}

		private void menuItemHelp_Click( object sender, EventArgs e )
		{
			PEXShared.Miscellaneous.Utility.ShowHelp("DraroDor-Extras.htm");
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The menu texts are left blank here and filled in by LocalizeForm. Both views and the
		/// command bar start hidden until SetViewType runs. The Alert menu's DraroDor, Settings and
		/// About items share their handlers with the main-menu items.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemUpdate = new System.Windows.Forms.MenuItem();
			this.menuItemMenu = new System.Windows.Forms.MenuItem();
			this.menuItemDraroDor = new System.Windows.Forms.MenuItem();
			this.menuItemSettings = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.ctrlAlertsViewer = new DraroDor.Controls.AlertViewerControl();
			this.rlAlerts = new PEXShared.Controls.RenderedListControl();
			this.alertsMenu = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.menuItemAlertMenu = new System.Windows.Forms.MenuItem();
			this.menuItemViewProduct = new System.Windows.Forms.MenuItem();
			this.menuItemViewChannel = new System.Windows.Forms.MenuItem();
			this.menuItemDial = new System.Windows.Forms.MenuItem();
			this.menuItemURL = new System.Windows.Forms.MenuItem();
			this.menuActionSeparator = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.menuDeleteSeparator = new System.Windows.Forms.MenuItem();
			this.menuItemDraroDor1 = new System.Windows.Forms.MenuItem();
			this.menuItemSettings1 = new System.Windows.Forms.MenuItem();
			this.menuItemAbout1 = new System.Windows.Forms.MenuItem();
			this.CommandBar = new PEXShared.Controls.TuxedoCommandBar();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add( this.menuItemUpdate );
			this.mainMenu.MenuItems.Add( this.menuItemMenu );
			// 
			// menuItemUpdate
			// 
			this.menuItemUpdate.Text = "";
			this.menuItemUpdate.Click += new System.EventHandler( this.menuItemUpdate_Click );
			// 
			// menuItemMenu
			// 
			this.menuItemMenu.MenuItems.Add( this.menuItemDraroDor );
			this.menuItemMenu.MenuItems.Add( this.menuItemSettings );
			this.menuItemMenu.MenuItems.Add( this.menuItemAbout );
			this.menuItemMenu.MenuItems.Add( this.menuItemHelp );
			this.menuItemMenu.Text = "";
			// 
			// menuItemDraroDor
			// 
			this.menuItemDraroDor.Text = "";
			this.menuItemDraroDor.Click += new System.EventHandler( this.menuItemDraroDor_Click );
			// 
			// menuItemSettings
			// 
			this.menuItemSettings.Text = "";
			this.menuItemSettings.Click += new System.EventHandler( this.menuItemSettings_Click );
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Text = "";
			this.menuItemAbout.Click += new System.EventHandler( this.menuItemAbout_Click );
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Text = "";
			this.menuItemHelp.Click += new System.EventHandler( this.menuItemHelp_Click );
			// 
			// ctrlAlertsViewer
			// 
			this.ctrlAlertsViewer.Visible = false;
			this.ctrlAlertsViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctrlAlertsViewer.Name = "ctrlAlertsViewer";
			this.ctrlAlertsViewer.TabIndex = 0;
			// 
			// rlAlerts
			// 
			this.rlAlerts.Visible = false;
			this.rlAlerts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rlAlerts.Name = "rlAlerts";
			this.rlAlerts.TabIndex = 1;
			// 
			// alertsMenu
			// 
			this.alertsMenu.MenuItems.Add( this.menuItemBack );
			this.alertsMenu.MenuItems.Add( this.menuItemAlertMenu );
			// 
			// menuItemBack
			// 
			this.menuItemBack.Text = "";
			this.menuItemBack.Click += new System.EventHandler( this.menuItemBack_Click );
			// 
			// menuItemAlertMenu
			// 
			this.menuItemAlertMenu.MenuItems.Add( this.menuItemViewProduct );
			this.menuItemAlertMenu.MenuItems.Add( this.menuItemViewChannel );
			this.menuItemAlertMenu.MenuItems.Add( this.menuItemDial );
			this.menuItemAlertMenu.MenuItems.Add( this.menuItemURL );
			this.menuItemAlertMenu.MenuItems.Add( this.menuActionSeparator );
			this.menuItemAlertMenu.MenuItems.Add( this.menuItemDelete );
			this.menuItemAlertMenu.MenuItems.Add( this.menuDeleteSeparator );
			this.menuItemAlertMenu.MenuItems.Add( this.menuItemDraroDor1 );
			this.menuItemAlertMenu.MenuItems.Add( this.menuItemSettings1 );
			this.menuItemAlertMenu.MenuItems.Add( this.menuItemAbout1 );
			this.menuItemAlertMenu.Text = "";
			// 
			// menuItemViewProduct
			// 
			this.menuItemViewProduct.Text = "";
			this.menuItemViewProduct.Click += new System.EventHandler( this.menuItemViewProduct_Click );
			// 
			// menuItemViewChannel
			// 
			this.menuItemViewChannel.Text = "";
			this.menuItemViewChannel.Click += new System.EventHandler( this.menuItemViewChannel_Click );
			// 
			// menuItemDial
			// 
			this.menuItemDial.Text = "";
			this.menuItemDial.Click += new System.EventHandler( this.menuItemDial_Click );
			// 
			// menuItemURL
			// 
			this.menuItemURL.Text = "";
			this.menuItemURL.Click += new System.EventHandler( this.menuItemURL_Click );
			// 
			// menuActionSeparator
			// 
			this.menuActionSeparator.Text = "-";
			// 
			// menuItemDelete
			// 
			this.menuItemDelete.Text = "";
			this.menuItemDelete.Click += new System.EventHandler( this.menuItemDelete_Click );
			// 
			// menuDeleteSeparator
			// 
			this.menuDeleteSeparator.Text = "-";
			// 
			// menuItemDraroDor1
			// 
			this.menuItemDraroDor1.Text = "";
			this.menuItemDraroDor1.Click += new System.EventHandler( this.menuItemDraroDor_Click );
			// 
			// menuItemSettings1
			// 
			this.menuItemSettings1.Text = "";
			this.menuItemSettings1.Click += new System.EventHandler( this.menuItemSettings_Click );
			// 
			// menuItemAbout1
			// 
			this.menuItemAbout1.Text = "";
			this.menuItemAbout1.Click += new System.EventHandler( this.menuItemAbout_Click );
			// 
			// CommandBar
			// 
			this.CommandBar.Visible = false;
			this.CommandBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.CommandBar.Name = "CommandBar";
			this.CommandBar.TabIndex = 3;
			// 
			// AlertsForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size( 240, 294 );
			this.Controls.Add( this.rlAlerts );
			this.Controls.Add( this.ctrlAlertsViewer );
			this.Controls.Add( this.CommandBar );
			this.KeyPreview = true;
			this.Location = new System.Drawing.Point( 0, 0 );
			this.MinimizeBox = false;
			this.Name = "AlertsForm";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Activated += new System.EventHandler( this.AlertsForm_Activated );
			this.KeyDown += new System.Windows.Forms.KeyEventHandler( this.AlertsForm_KeyDown );
			this.Load += new System.EventHandler( this.AlertsForm_Load );
			this.Deactivate += new System.EventHandler( this.AlertsForm_Deactivate );
			this.Closing += new System.ComponentModel.CancelEventHandler( this.AlertsForm_Closing );
			this.ResumeLayout( false );
		}
	}
}
