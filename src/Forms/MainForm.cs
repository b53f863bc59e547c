/*
 * Runs the home screen: a tabbed grid of channels and extras, a command bar at the bottom, a news
 * ticker at the top and the main menu, plus the update and upgrade flows and the shared services
 * other forms call through IProvideCommonService. MainForm_Load initializes settings and caches,
 * builds the first grid, may start an update at once, and schedules the periodic AutoUpdate and
 * CheckExpiredNews tasks. Channel forms are created by reflection from type names registered per
 * alias and shown modally through the private ShowDialog. While a child is open, curForm is set,
 * and timer callbacks and the home-screen message window use it to decide whether to act now or
 * defer. Each server exchange runs through one ProxyServerProgressControl held in ProxyControl;
 * the click handlers that start a request return early while it is non-null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;
using Microsoft.Win32;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.Forms;

using PEXShared;
using PEXShared.util.logging;
using PEXShared.util.concurrent;
using PEXShared.Data;
using PEXShared.Controls;
using PEXShared.Forms;
using PEXShared.Interfaces;
using PEXShared.Miscellaneous;
using PEXShared.Server;
using PEXShared.Server.Supercall;
using PEXShared.Debug;

using DraroDor.Data;

namespace DraroDor.Forms
{
    public class MainForm : BaseForm, IProvideCommonService
    {
        /// <summary>
        /// One logger shared by all MainForm methods; entering/exiting pairs bracket the longer
        /// operations.
        /// </summary>
        private static Logger logger = LogManager.getLogManager().getLogger("DraroDor");
        /// <summary>
        /// Values a shell message carries in WParam; HandleShellMessage maps 1 to the news form, 2
        /// to weather and 3 to stocks, and does nothing for any other value.
        /// </summary>
        private enum LaunchChannel
        {
            Channel_News = 1,
            Channel_Weather = 2,
            Channel_Stocks = 3,
        }
        /// <summary>
        /// Parameterless callback passed to Invoke, so the timer-driven AutoUpdate and
        /// CheckExpiredNews run their UI work on the form's thread.
        /// </summary>
        private delegate void DelegateUpdateAll();
        /// <summary>
        /// Signature used to queue HandleShellMessage with BeginInvoke, both from HomeScreenMessage
        /// and from ShowDialog when a message arrived while a child form was open.
        /// </summary>
        public delegate void ShellMessageDelegate(IntPtr WParam, IntPtr LParam);

        /// <summary>
        /// IDs of the command bar items built in ShowControls and dispatched in
        /// CommandBar_CommandBarItemClicked; HandleUpdateAlerts also looks for CMD_ALERTS among the
        /// grid items.
        /// </summary>
        private const int CMD_UPDATE = 9;
        private const int CMD_ALERTS = 10;
        private const int CMD_SHARE = 11;
        private const int CMD_EXIT = 12;
        private const int CMD_SETTINGS = 18;
        private const int CMD_ABOUT = 23;
        private const int CMD_HELP = 26;

        /// <summary>
        /// Key value of the rocker key; MainForm_KeyDown sets bRocker when it arrives, so the next
        /// Up or Down release is handled as rocker Left or Right.
        /// </summary>
        private const int VK_ROCKER = 131;
        private const string strMsgWnd = "PEXMsgWnd";
        /// <summary>
        /// The only message number HomeScreenMessage.WndProc acts on; its WParam selects a
        /// LaunchChannel and its LParam goes through as an index.
        /// </summary>
        private const int WM_CUSTOMMSG = 0x0400;

        /// <summary>
        /// Tab indices double as grid kinds: the DraroDor tab is added first (index 0) and the
        /// extras tab second (index 1), so TabControl_TabItemSelected casts the tab ID straight to
        /// this enum. INVALID is used only by LoadChannelForm, to mean the tab should stay as it
        /// is.
        /// </summary>
        private enum GridTypes
        {
            DraroDorGrid = 0,
            ExtrasGrid = 1,
            INVALID = 2,
        };

        /// <summary>
        /// Assigned at the end of the constructor; HomeScreenMessage reaches the form through
        /// Instance because it holds no reference of its own.
        /// </summary>
        private static MainForm _Instance = null;

        public static MainForm Instance
        {
            get { return MainForm._Instance; }
        }

        /// <summary>
        /// Gate checked by Grid_GridItemClicked before opening anything; it returns true, so every
        /// grid click passes.
        /// </summary>
        private bool ChannelsAccessible
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Which grid the tab control last selected. It decides whether grid item IDs are
        /// ChannelOrder positions or extras positions, and which tab gets focus when moving left or
        /// right into the tab strip.
        /// </summary>
        MainForm.GridTypes GridType;


        /// <summary>
        /// Modal child shown by ShowDialog, or null. AutoUpdate, CheckExpiredNews and DoUpdateAll
        /// use it to choose between updating the UI now and deferring or running silently;
        /// HomeScreenMessage uses it to decide whether open forms must be closed first.
        /// </summary>
        private BaseForm curForm = null;
        /// <summary>
        /// Channel forms that announced themselves through ChannelFormReady and have not yet
        /// closed; the main form stays hidden while this list is non-empty.
        /// </summary>
        private List<object> ActiveChannels = new List<object>();
        /// <summary>
        /// Form that made the current IProvideCommonService call, for the length of that call;
        /// while set, ChannelFormReady and ChannelFormClosing hide and show it instead of touching
        /// ActiveChannels.
        /// </summary>
        private BaseForm ProvideServiceOwner = null;
        /// <summary>
        /// True from the moment an update request is scheduled until its completion or cancel
        /// handler runs; OnResize skips the ticker refresh and UpdateContent skips starting another
        /// update while it is set.
        /// </summary>
        private bool bUpdating = false;
        /// <summary>
        /// Set when closing begins and cleared only if the user chooses to keep a running update;
        /// ProxyControl_ProxyRequestCompleted then calls Close again instead of processing the
        /// response.
        /// </summary>
        private bool bShutDown = false;
        /// <summary>
        /// Set by a rocker key press and cleared on every key release, so only the next Up/Down
        /// release is remapped.
        /// </summary>
        private bool bRocker = false;
        /// <summary>
        /// Set by CheckExpiredNews when news went stale while a child form was open; the next
        /// channel click then refreshes the ticker, and UpdateNewsTicker clears it.
        /// </summary>
        private bool bUpdateNews = false;
        /// <summary>
        /// Set as the last step of MainForm_Load, so resize events during loading do not rebuild
        /// the ticker.
        /// </summary>
        private bool bMainFormLoaded = false;
        /// <summary>
        /// Lock taken by SaveToCache, so the background save thread started after an update and the
        /// synchronous save in DoUpdateAll never write the caches at the same time.
        /// </summary>
        private object csSave = new object();
        /// <summary>
        /// Both delegates are created once in the constructor and passed to Invoke by the timer
        /// callbacks.
        /// </summary>
        DelegateUpdateAll delegateUpdateAll = null;
        DelegateUpdateAll delegateCheckNews = null;
        /// <summary>
        /// Shell message parameters waiting to be handled. HomeScreenMessage fills them when a
        /// child form is open, and ShowDialog consumes them after the child closes. IntPtr.Zero in
        /// WParam means nothing is pending; no LaunchChannel value is zero.
        /// </summary>
        protected IntPtr WParam = IntPtr.Zero;
        protected IntPtr LParam = IntPtr.Zero;

        /// <summary>
        /// Window that receives WM_CUSTOMMSG on the form's behalf; created in MainForm_Load.
        /// </summary>
        private MainForm.HomeScreenMessage msgHomeScreen;
        private IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.MenuItem menuItemUpdate;
        private System.Windows.Forms.MenuItem menuItemMenu;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.MenuItem menuSettings;
        private System.Windows.Forms.MenuItem menuItemHelp;
        private System.Windows.Forms.MenuItem menuShare;
        private System.Windows.Forms.MenuItem menuShareSeparator;
        private System.Windows.Forms.MenuItem menuExitSeparator;
        private System.Windows.Forms.MenuItem menuExit;
        private System.Windows.Forms.MenuItem menuItemInbox;
        private System.Windows.Forms.MenuItem menuItemUpgradeCheck;
        private TuxedoCommandBar CommandBar;
        private VerticalTickerControl NewsTicker;
        private DraroDor.Controls.DraroDorTabControl TabControl;
        private DraroDor.Controls.TuxedoGrid Grid;

        /// <summary>
        /// Opens the channel form a shell message selects. Only the news case reads LParam, as an
        /// index into the top news category: with five cached stories, index 2 opens the third
        /// story, while index 7 leaves story null. LoadForm skips null-valued properties, so the
        /// news form then opens with no preset story. Weather opens on the first cached location
        /// whose description matches the home weather location and whose type is Multiple, or with
        /// no location if none matches.
        /// </summary>
        protected void HandleShellMessage(IntPtr WParam, IntPtr LParam)
        {
            int iParam = (int)LParam;
            LaunchChannel iMessage = (LaunchChannel)((int)WParam);

            switch (iMessage)
            {
                case LaunchChannel.Channel_News:
                    {
                        logger.info("LaunchChannel.Channel_News");
                        List<NewsItem> NewsStories = NewsItemsCache.Instance.GetItemsForCategory(NewsSettings.Instance.TopNewsCategoryID);
                        NewsItem story = null;
                        // A null list or an index past its end leaves story null instead of
                        // throwing.
                        if ((NewsStories != null) && (iParam < NewsStories.Count))
                        {
                            story = NewsStories[iParam];
                        }

                        FormProperty[] properties = 
						{
							new FormProperty("TopNewsStory", story),
						};

                        LoadForm(FormTypeFromAlias("NEWS"), properties);
                        // LoadForm returns only after the modal news form has closed, so the
                        // ticker is rebuilt with whatever that form changed.
                        UpdateNewsTicker();
                    }
                    break;
                case LaunchChannel.Channel_Stocks:
                    {
                        logger.info("LaunchChannel.Channel_Stocks");
                        // The stock property is never null, so LoadForm always passes it to the
                        // form.
                        FormProperty[] properties = 
						{
							new FormProperty("InitialStock", new StockItem(string.Empty))
						};

                        LoadForm(FormTypeFromAlias("STOCKS"), properties);
                    }
                    break;
                case LaunchChannel.Channel_Weather:
                    {
                        logger.info("LaunchChannel.Channel_Weather");
                        LocationItem InitialLocation = null;

                        // The search stops at the first match; later locations with the same
                        // description are ignored.
                        for (int locIdx = 0; locIdx < WeatherCache.Instance.Items.Count; locIdx++)
                        {
                            LocationItem locItem = WeatherCache.Instance.Items[locIdx];

                            if (
                                (locItem != null) &&
                                (locItem.LocationDesc == HomeSettings.WeatherLocation) &&
                                (locItem.LocType == LocationItem.LocationTypeEnum.Multiple))
                            {
                                InitialLocation = locItem;
                                break;
                            }
                        }

                        FormProperty[] properties = 
						{
							new FormProperty("InitialLocation", InitialLocation)
						};
                        LoadForm(FormTypeFromAlias("WEATHER"), properties);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the controls, sets DPI from a temporary control's graphics, wires the grid,
        /// ticker, command bar and tab events, and registers this form as Utility.CommonService.
        /// _Instance is assigned last, so Instance stays null until construction finishes.
        /// </summary>
        public MainForm()
        {
            logger.entering("MainForm", "ctor");
            InitializeComponent();

            // The temporary control exists only to obtain a Graphics object for the DPI values;
            // the using block disposes it once they are read.
            using (Control control = new Control())
            {
                Graphics gfx = control.CreateGraphics();
                Configuration.InitializeDPI(gfx.DpiX, gfx.DpiY);
                gfx.Dispose();
            }

            // Delegates are built once here and reused on every timer tick.
            this.delegateUpdateAll = new DelegateUpdateAll(DoUpdateAll);
            this.delegateCheckNews = new DelegateUpdateAll(DoCheckExpiredNews);

            this.Grid.GridItemClicked += new DraroDor.Controls.GridItemClicked(Grid_GridItemClicked);
            this.Grid.Dock = DockStyle.Fill;

            this.NewsTicker.EventTickerClicked += new EventTickerClicked(NewsTicker_EventTickerClicked);
            this.NewsTicker.Size = new System.Drawing.Size(240, VerticalTickerControl.TickerHeight);

            this.CommandBar.CommandBarItemClicked += new PEXShared.Controls.CommandBarItemClicked(CommandBar_CommandBarItemClicked);
            base.InitializeTitleBarCommandBar(this.CommandBar);

            // Tab order matters: index 0 is the DraroDor tab and index 1 the extras tab, matching
            // GridTypes and the index checks in HandleRockerKeys.
            this.TabControl.Items.Add(new DraroDor.Controls.DraroDorTabItem("ExpressResources.Shared.DraroDor_tab_sel.png", "ExpressResources.Shared.DraroDor_tab.png", "ExpressResources.Shared.DraroDor_tab_foc.png"));
            this.TabControl.Items.Add(new DraroDor.Controls.DraroDorTabItem("ExpressResources.Shared.EXTRAS_tab_sel.png", "ExpressResources.Shared.EXTRAS_tab.png", "ExpressResources.Shared.EXTRAS_tab_foc.png"));
            this.TabControl.TabItemSelected += new DraroDor.Controls.TabItemSelected(TabControl_TabItemSelected);

            // From here, other forms that call the common service through Utility reach the
            // methods in the IProvideCommonService region below.
            Utility.CommonService = this;

            this.Activated += new EventHandler(MainForm_Activated);
            this.Deactivate += new EventHandler(MainForm_Deactivate);

            Profiler.AddItem("exited DraroDor.MainForm constructor");
            logger.exiting("MainForm", "ctor");

            _Instance = this;
        }
        /// <summary>
        /// Activated and Deactivate keep Configuration.IsAppActive in step with whether this form
        /// is the active one.
        /// </summary>
        private void MainForm_Deactivate(object sender, EventArgs e)
        {
            Configuration.IsAppActive = false;
        }

        private void MainForm_Activated(object sender, EventArgs e)
        {
            Configuration.IsAppActive = true;
        }

        /// <summary>
        /// Acts only while visible. Once loading has finished and no update is running, the ticker
        /// is rebuilt; the title is reset to ApplicationName on each resize.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (this.Visible)
            {
                if (bMainFormLoaded && (!bUpdating))
                {
                    UpdateNewsTicker();
                }
                this.Text = ApplicationName;
                base.OnResize(e);
            }
        }
        /// <summary>
        /// Puts localized text on the menu items and the ticker; called on load and on every locale
        /// change. The upgrade item text may be replaced afterwards when an upgrade URL is known.
        /// </summary>
        protected void LocalizeForm()
        {
            this.menuItemUpdate.Text = SharedStrings.Update;
            this.menuItemMenu.Text = SharedStrings.Menu;
            this.menuShare.Text = Strings.Share;
            this.menuItemUpgradeCheck.Text = Strings.CheckForUpgrades;
            this.menuSettings.Text = SharedStrings.ExpressSettings;
            this.menuItemAbout.Text = SharedStrings.AboutExpress;
            this.menuItemHelp.Text = SharedStrings.Help;
            this.menuExit.Text = Strings.Exit;
            NewsTicker.LocalizeControl();
        }
        /// <summary>
        /// Handles a locale change by re-localizing, resetting every registered plugin and
        /// rebuilding the current grid, the ticker and the command bar. HandleUpdateAlerts must run
        /// after ShowControls, because ShowControls recreates the command bar with the plain Inbox
        /// label and HandleUpdateAlerts puts the unread marking back.
        /// </summary>
        private void BaseStrings_LocaleChanged()
        {
            logger.info("BaseStrings_LocaleChanged");
            LocalizeForm();

            for (int i = 0; i < ExpressSettings.Instance.Plugins.Count; i++)
            {
                ExpressSettings.Instance.Plugins[i].Reset();
            }

            if (ExpressSettings.UpgradeURL.Length != 0)
            {
                this.menuItemUpgradeCheck.Text = Strings.UpgradeSoftware;
            }

            // Passing the current GridType rebuilds the same grid with the new strings; the
            // handler ignores its sender, so null is fine.
            TabControl_TabItemSelected(null, (int)this.GridType);
            UpdateNewsTicker();
            ShowControls();
            HandleUpdateAlerts(AlertSettings.UnreadAlertsExist);
        }
        /// <summary>
        /// MobileDevice.Hibernate is raised when the system asks applications to free memory; the
        /// channel settings and caches are unloaded in response.
        /// </summary>
        void MobileDevice_Hibernate(object sender, EventArgs e)
        {
            logger.info("MobileDevice_Hibernate");

            AdvertisingCache.Unload();
            CallNowCache.Unload();
            CatalogSettings.Unload();
            NewsSettings.Unload();
            NewsItemsCache.Unload();
            SportsSettings.Unload();
            WeatherCache.Unload();
            MoneySettings.Unload();
            ShowbizSettings.Unload();
            TravelSettings.Unload();
        }

        /// <summary>
        /// The single running server request, if any. Each start path creates it, docks it at the
        /// bottom and adds it to Controls; each completion or cancel handler removes, disposes and
        /// nulls it. Non-null means busy, and the update, expired-news and upgrade-check entry
        /// points return early.
        /// </summary>
        private ProxyServerProgressControl ProxyControl = null;
        /// <summary>
        /// Startup sequence. InitializeExpress returning -1 closes the form at once, as does a
        /// required upgrade the user declines. A return of 1, or a newer build detected by
        /// IsNewerVersion, starts an update right away. Periodic tasks, cache loads, the
        /// home-screen message window and the running flag are set up only after the first grid is
        /// built.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            Profiler.AddItem("begin MainForm_Load");
            logger.entering("MainForm", "MainForm_Load");

            // The screen size is handed to Utility before anything else initializes.
            Rectangle rect = Screen.PrimaryScreen.Bounds;
            Utility.InitializeApplication(rect.Width, rect.Height);

            if (Constants.TraceMemory)
            {
                // A missing or zero tracememoryinterval setting falls back to 30000.
                int traceInterval = Utility.ParseInteger(Configuration.GetProperty("tracememoryinterval"));
                if (traceInterval == 0) { traceInterval = 30000; }
                TaskManager.AddTask(new TaskManager.TaskCallback(Logger.TraceMemory), traceInterval, "TraceMemory");

                Logger.TraceMemory();
            }

            // -1 aborts startup, 1 requests an update further down, and any other value just
            // continues.
            int iRet = Utility.InitializeExpress(false);
            if (iRet == -1)
            {
                logger.log(Level.WARNING, "InitializeExpress returned -1.  Closing DraroDor.");
                Cursor.Current = System.Windows.Forms.Cursors.Default;
                Close(); return;
            }

            LocalizeForm();
            // Checked before any content is shown: HandleUpgrade returns true only when a required
            // or critical upgrade was offered and declined.
            if (HandleUpgrade(false))
            {
                logger.log(Level.INFO, "HandleUpgrade returned true.  Closing DraroDor.");
                Close(); return;
            }

            // Builds the DraroDor grid first; ShowControls then makes the panel, grid and command
            // bar visible.
            TabControl_TabItemSelected(this, (int)GridTypes.DraroDorGrid);
            ShowControls();

            // On the first run of a newer build, both last-updated times are cleared and the
            // current version is recorded and saved before DoOnce runs.
            bool isNewerVersion = ExpressSettings.IsNewerVersion();
            if (isNewerVersion)
            {
                logger.info("IsNewerVersion = true");

                ExpressSettings.DailyLastUpdated = DateTime.MinValue;
                ExpressSettings.MonthlyLastUpdated = DateTime.MinValue;
                ExpressSettings.FileVersion = Constants.CurrentVersion;
                ExpressSettings.SaveToCache();

                ExpressSettings.DoOnce();
            }

            // A null EventArgs makes menuItemUpdate_Click flag the request as an automatic update.
            if ((iRet == 1) || isNewerVersion)
            {
                menuItemUpdate_Click(this, null);
            }

            HandleUpdateAlerts(AlertSettings.UnreadAlertsExist);
            UpdateNewsTicker();

            // AutoUpdate is polled with an interval of 60000 and CheckExpiredNews with 300000, in
            // the same units TaskManager uses for the TraceMemory interval above.
            TaskManager.AddTask(new TaskManager.TaskCallback(AutoUpdate), 60000d, "AutoUpdate");
            TaskManager.AddTask(new TaskManager.TaskCallback(CheckExpiredNews), 300000d, "CheckExpiredNews");

            // The isNewerVersion flag goes to each cache load; the catalog is loaded at this point
            // only after a version change.
            AdvertisingCache.Instance.LoadFromCache(isNewerVersion);
            CallNowCache.Instance.LoadFromCache(isNewerVersion);
            if (isNewerVersion)
            {
                CatalogSettings.Instance.LoadFromCache(true);
            }

            // When a download URL is already known, the menu item becomes an upgrade command and
            // menuItemUpgradeCheck_Click starts the download directly instead of asking the
            // server.
            if (ExpressSettings.UpgradeURL.Length != 0)
            {
                this.menuItemUpgradeCheck.Text = Strings.UpgradeSoftware;
            }

            Utility.CalcNextAutoUpdateTime(false);

            // The message window has to exist before shell messages can arrive; its WndProc routes
            // WM_CUSTOMMSG to HandleShellMessage.
            this.msgHomeScreen = new HomeScreenMessage();
            this.msgHomeScreen.Text = strMsgWnd;

            // The AppRunning value is set to 1 here and back to 0 in MainForm_Closing when the
            // close goes ahead; a missing key is skipped.
            RegistryKey KeyLocalMachine = Registry.LocalMachine;
            RegistryKey Key = KeyLocalMachine.OpenSubKey("SOFTWARE\\Dranerel\\Express", true);
            if (Key != null)
            {
                Key.SetValue("AppRunning", 1);
                Key.Close();
            }

            // Hibernate and locale-change handlers are attached only after the caches they touch
            // have been loaded.
            MobileDevice.Hibernate += new EventHandler(MobileDevice_Hibernate);
            Configuration.CleanupExpressCabFile();
            BaseStrings.LocaleChanged += new LocaleChanged(BaseStrings_LocaleChanged);
            PowerState.Start();

            Cursor.Current = System.Windows.Forms.Cursors.Default;

            // Sensor events are registered only when the sensorevents property is "1";
            // MainForm_Closing unregisters under the same condition.
            if (Configuration.GetProperty("sensorevents").Equals("1"))
            {
                this.RegisterForSensorEvents();
            }
            this.DisableTouchFlowMouseEvents();

            Profiler.AddItem("exited MainForm_Load");
            logger.exiting("MainForm", "MainForm_Load");

            // Set last, so OnResize starts refreshing the ticker only after everything above has
            // run.
            this.bMainFormLoaded = true;
        }
        /// <summary>
        /// Decides whether the app really closes. With no request running, it saves settings and
        /// caches, stops power monitoring, records the next auto-update time and clears AppRunning.
        /// With a request running, the user is asked: Yes cancels this close, cancels the request
        /// and hides the form, leaving bShutDown set so ProxyControl_ProxyRequestCompleted closes
        /// again if it runs; No keeps the app open and clears bShutDown.
        /// </summary>
        private void MainForm_Closing(object sender, CancelEventArgs e)
        {
            logger.entering("MainForm", "MainForm_Closing");

            bShutDown = true;

            if (ProxyControl != null)
            {
                string message = Strings.UpdateRunning;
                // The localized text stores line breaks as the two characters backslash and n;
                // they are turned into real newlines for the message box.
                message = message.Replace("\\n", "\n");
                DialogResult result = MessageBox.Show(message, string.Empty,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);

                if (result == DialogResult.Yes)
                {
                    Cursor.Current = System.Windows.Forms.Cursors.Default;
                    // Checked again because the request may have ended while the message box was
                    // open; then e.Cancel stays false and the close goes on with the saves below.
                    if (ProxyControl != null)
                    {
                        e.Cancel = true;
                        ProxyControl.CancelRequest();
                        this.Visible = false;
                    }
                }
                else
                {
                    bShutDown = false;
                    e.Cancel = true;
                }
            }

            // Settings and caches are written only when the close actually proceeds.
            if (e.Cancel == false)
            {
                if (Configuration.GetProperty("sensorevents").Equals("1"))
                {
                    this.UnregisterForSensorEvents();
                }
                PowerState.Stop();
                // Passing true records the next auto-update time for the closing app.
                Utility.CalcNextAutoUpdateTime(true);

                AlertSettings.SaveToCache();
                PremiumSettings.SaveToCache();
                ChannelManagement.SaveToCache();
                AdvertisingCache.SaveToCache();
                AnythingCache.SaveToCache();
                PEXShared.Controls.DataEntry.RenderedFieldCache.SaveToCache();
                PEXShared.Controls.DataEntry.RenderedControl.SaveCache();

                Profiler.DumpLog();

                RegistryKey KeyLocalMachine = Registry.LocalMachine;
                RegistryKey Key = KeyLocalMachine.OpenSubKey("SOFTWARE\\Dranerel\\Express", true);
                if (Key != null)
                {
                    Key.SetValue("AppRunning", 0);
                    Key.Close();
                }
            }

            // Runs whenever shutdown was not abandoned, including the Yes case where this close
            // itself was cancelled: the timer tasks and the ticker stop either way.
            if (bShutDown)
            {
                TaskManager.Stop();
                this.NewsTicker.Stop();
            }

            logger.exiting("MainForm", "MainForm_Closing");
        }
        /// <summary>
        /// Up and Down act on key release rather than key press, so a rocker key pressed just
        /// before can turn them into rocker Left and Right. bRocker is cleared on every release,
        /// whatever the key.
        /// </summary>
        private void MainForm_KeyUp(object sender, KeyEventArgs e)
        {
            logger.log(Level.INFO, "MainForm_KeyUp({0})", e.KeyCode);

            Keys KeyCode = e.KeyCode;
            switch (KeyCode)
            {
                case Keys.Up:
                    {
                        if (bRocker)
                        {
                            HandleRockerKeys(Keys.Left);
                        }
                        else
                        {
                            HandleKeys(KeyCode);
                        }
                    }
                    break;
                case Keys.Down:
                    {
                        if (bRocker)
                        {
                            HandleRockerKeys(Keys.Right);
                        }
                        else
                        {
                            HandleKeys(KeyCode);
                        }
                    }
                    break;
            }
            bRocker = false;
        }
        /// <summary>
        /// Left, Right and Return act on key press. Up is ignored here and Down is not listed,
        /// leaving both to MainForm_KeyUp; the rocker key only sets bRocker.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            logger.log(Level.INFO, "MainForm_KeyDown({0})", e.KeyCode);
            if (e.KeyValue == VK_ROCKER)
            {
                bRocker = true;
            }
            else
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        break;

                    case Keys.Right:
                    case Keys.Left:
                    case Keys.Return:
                        HandleKeys(e.KeyCode);
                        break;
                }
            }
        }
        /// <summary>
        /// Moves focus between the four areas with the direction keys. The focused control first
        /// tries to move within itself; only when that returns false does focus jump to a
        /// neighbour, skipping a hidden ticker or command bar. Return triggers the focused
        /// control's action. Example: Down from the grid's last item goes to the command bar if
        /// visible, else the ticker, else wraps to the grid's first item.
        /// </summary>
        private void HandleKeys(Keys KeyCode)
        {
            if (KeyCode == Keys.Up)
            {
                // Up order: command bar to the grid's last item, grid to the ticker or else the
                // command bar, tab strip to the ticker, command bar or grid, ticker to the command
                // bar.
                if (!this.ActiveControl.MoveUp())
                {
                    if (this.ActiveControl == CommandBar)
                    {
                        this.ActiveControl = Grid;
                        Grid.SetSelectedIndexToEnd();
                    }
                    else if (this.ActiveControl == Grid)
                    {
                        if (NewsTicker.Visible)
                        {
                            this.ActiveControl = NewsTicker;
                        }
                        else
                        {
                            this.ActiveControl = CommandBar;
                            CommandBar.SetSelectedIndexToStart();
                        }
                    }
                    else if (this.ActiveControl == TabControl)
                    {
                        if (NewsTicker.Visible)
                        {
                            this.ActiveControl = NewsTicker;
                        }
                        else if (CommandBar.Visible)
                        {
                            this.ActiveControl = CommandBar;
                            CommandBar.SetSelectedIndexToStart();
                        }
                        else
                        {
                            this.ActiveControl = Grid;
                            Grid.SetSelectedIndexToEnd();
                        }
                    }
                    else if (this.ActiveControl == NewsTicker)
                    {
                        this.ActiveControl = CommandBar;
                        CommandBar.SetSelectedIndexToStart();
                    }
                }
            }
            else if (KeyCode == Keys.Down)
            {
                // Down order runs the other way: tab strip to command bar, grid to command bar,
                // ticker or its own first item, command bar to ticker or grid, ticker to grid.
                if (!this.ActiveControl.MoveDown())
                {
                    if (this.ActiveControl == TabControl)
                    {
                        this.ActiveControl = CommandBar;
                        CommandBar.SetSelectedIndexToStart();
                    }
                    else if (this.ActiveControl == Grid)
                    {
                        if (CommandBar.Visible)
                        {
                            this.ActiveControl = CommandBar;
                            CommandBar.SetSelectedIndexToStart();
                        }
                        else if (NewsTicker.Visible)
                        {
                            this.ActiveControl = NewsTicker;
                        }
                        else
                        {
                            this.ActiveControl = Grid;
                            Grid.SetSelectedIndexToStart();
                        }
                    }
                    else if (this.ActiveControl == CommandBar)
                    {
                        if (NewsTicker.Visible)
                        {
                            this.ActiveControl = NewsTicker;
                        }
                        else
                        {
                            this.ActiveControl = Grid;
                            Grid.SetSelectedIndexToStart();
                        }
                    }
                    else if (this.ActiveControl == NewsTicker)
                    {
                        this.ActiveControl = Grid;
                        Grid.SetSelectedIndexToStart();
                    }
                }
            }
            else if (KeyCode == Keys.Left)
            {
                // Entering the tab strip selects the tab that matches the grid on display, so
                // focus lands on the current tab rather than a fixed one.
                if (!this.ActiveControl.MoveLeft(false))
                {
                    if (this.ActiveControl == Grid)
                    {
                        this.ActiveControl = TabControl;
                        if (GridType == GridTypes.DraroDorGrid)
                        {
                            TabControl.SetSelectedIndexToStart(false);
                        }
                        else
                        {
                            TabControl.SetSelectedIndexToEnd(false);
                        }
                    }
                    else if (this.ActiveControl == TabControl)
                    {
                        if (CommandBar.Visible)
                        {
                            this.ActiveControl = CommandBar;
                            CommandBar.SetSelectedIndexToEnd();
                        }
                        else
                        {
                            this.ActiveControl = Grid;
                            Grid.SetSelectedIndexToEnd();
                        }
                    }
                    else if (this.ActiveControl == CommandBar)
                    {
                        this.ActiveControl = Grid;
                        Grid.SetSelectedIndexToEnd();
                    }
                    else if (this.ActiveControl == NewsTicker)
                    {
                        this.ActiveControl = TabControl;
                    }
                }
            }
            else if (KeyCode == Keys.Right)
            {
                // Right mirrors Left: tab strip to the grid's first item, grid to the command bar
                // or else the tab strip, command bar to the tab strip, ticker to the grid.
                if (!this.ActiveControl.MoveRight(false))
                {
                    if (this.ActiveControl == TabControl)
                    {
                        this.ActiveControl = Grid;
                        Grid.SetSelectedIndexToStart();
                    }
                    else if (this.ActiveControl == Grid)
                    {
                        if (CommandBar.Visible)
                        {
                            this.ActiveControl = CommandBar;
                            CommandBar.SetSelectedIndexToStart();
                        }
                        else
                        {
                            this.ActiveControl = TabControl;
                            if (GridType == GridTypes.DraroDorGrid)
                            {
                                TabControl.SetSelectedIndexToStart(false);
                            }
                            else
                            {
                                TabControl.SetSelectedIndexToEnd(false);
                            }
                        }
                    }
                    else if (this.ActiveControl == CommandBar)
                    {
                        this.ActiveControl = TabControl;
                        if (GridType == GridTypes.DraroDorGrid)
                        {
                            TabControl.SetSelectedIndexToStart(false);
                        }
                        else
                        {
                            TabControl.SetSelectedIndexToEnd(false);
                        }
                    }
                    else if (this.ActiveControl == NewsTicker)
                    {
                        this.ActiveControl = Grid;
                        Grid.SetSelectedIndexToStart();
                    }
                }
            }
            else if (KeyCode == Keys.Return)
            {
                // Return is passed to whichever control has focus.
                this.ActiveControl.Action();
            }
        }
        /// <summary>
        /// Rocker Left walks one ring, tab 0, tab 1, command bar, grid, ticker and back to tab 0,
        /// and rocker Right walks it backwards, skipping a hidden ticker or command bar. On the tab
        /// strip the selected index decides whether focus moves to the other tab or leaves the
        /// strip: Left from tab 0 selects tab 1, Left from tab 1 leaves for the command bar or
        /// grid.
        /// </summary>
        private void HandleRockerKeys(Keys KeyCode)
        {
            logger.log(Level.INFO, "HandleRockerKeys({0})", KeyCode);
            if (KeyCode == Keys.Left)
            {
                if (!this.ActiveControl.MoveLeft(true))
                {
                    if (this.ActiveControl == TabControl)
                    {
                        if (TabControl.IndexSelected == 0) { TabControl.SetSelectedIndexToEnd(false); }
                        else if (TabControl.IndexSelected == 1)
                        {
                            if (CommandBar.Visible)
                            {
                                this.ActiveControl = CommandBar;
                                CommandBar.SetSelectedIndexToEnd();
                            }
                            else
                            {
                                this.ActiveControl = Grid;
                                Grid.SetSelectedIndexToEnd();
                            }
                        }
                    }
                    else if (this.ActiveControl == CommandBar)
                    {
                        this.ActiveControl = Grid;
                        Grid.SetSelectedIndexToEnd();
                    }
                    else if (this.ActiveControl == Grid)
                    {
                        if (NewsTicker.Visible)
                        {
                            this.ActiveControl = NewsTicker;
                        }
                        else
                        {
                            this.ActiveControl = TabControl;
                            TabControl.SetSelectedIndexToStart(false);
                        }
                    }
                    else if (this.ActiveControl == NewsTicker)
                    {
                        this.ActiveControl = TabControl;
                        TabControl.SetSelectedIndexToStart(false);
                    }
                }
            }
            else if (KeyCode == Keys.Right)
            {
                // Right from tab 1 selects tab 0; Right from tab 0 leaves for the ticker or, if
                // hidden, the grid's first item.
                if (!this.ActiveControl.MoveRight(true))
                {
                    if (this.ActiveControl == Grid)
                    {
                        if (CommandBar.Visible)
                        {
                            this.ActiveControl = CommandBar;
                            CommandBar.SetSelectedIndexToStart();
                        }
                        else
                        {
                            this.ActiveControl = TabControl;
                            TabControl.SetSelectedIndexToEnd(false);
                        }
                    }
                    else if (this.ActiveControl == CommandBar)
                    {
                        this.ActiveControl = TabControl;
                        TabControl.SetSelectedIndexToEnd(false);
                    }
                    else if (this.ActiveControl == TabControl)
                    {
                        if (TabControl.IndexSelected == 0)
                        {
                            if (NewsTicker.Visible)
                            {
                                this.ActiveControl = NewsTicker;
                            }
                            else
                            {
                                this.ActiveControl = Grid;
                                Grid.SetSelectedIndexToStart();
                            }
                        }
                        else if (TabControl.IndexSelected == 1)
                        {
                            TabControl.SetSelectedIndexToStart(false);
                        }
                    }
                    else if (this.ActiveControl == NewsTicker)
                    {
                        this.ActiveControl = Grid;
                        Grid.SetSelectedIndexToStart();
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the extras grid: three fixed entries with IDs 0 to 2, then at most six featured
        /// catalog items with IDs 3 to 8, because the loop stops once j passes 5.
        /// Grid_GridItemClicked depends on this numbering. The selection index is read before
        /// Initialize clears the items and reapplied afterwards.
        /// </summary>
        public void UpdateExtrasGrid()
        {
            logger.fine("UpdateExtrasGrid");
            int selectedIndex = Grid.GetSelectedIndex();
            Grid.Initialize();

            int i = 0;
            Grid.GridItems.Add(
                new TuxedoCommandBarItem(SharedStrings.GAMES, i++, this, SharedStrings.GET_GAMES, SharedStrings.FOR_THIS_DEVICE,
                System.Drawing.Color.Black, false, Utility.LoadImage("ExpressResources.Shared.get_games.png"),
                Utility.LoadImage("ExpressResources.Shared.get_games_small.png")));

            Grid.GridItems.Add(
                new TuxedoCommandBarItem(SharedStrings.RINGTONES, i++, this, SharedStrings.GET_RINGTONES, SharedStrings.FOR_THIS_DEVICE,
                System.Drawing.Color.Black, false, Utility.LoadImage("ExpressResources.Shared.get_ringers.png"),
                Utility.LoadImage("ExpressResources.Shared.get_ringers_small.png")));

            Grid.GridItems.Add(
                new TuxedoCommandBarItem(SharedStrings.MORE, i++, this, SharedStrings.GET_MORE, SharedStrings.FOR_THIS_DEVICE,
                System.Drawing.Color.Black, false, Utility.LoadImage("ExpressResources.Shared.get_more.png"),
                Utility.LoadImage("ExpressResources.Shared.get_more_small.png")));

            // Each featured entry's ID continues from i, so the first featured item gets ID 3.
            List<CatalogItem> items = CatalogSettings.Instance.GetFeaturedItems();
            for (int j = 0; j < items.Count; j++)
            {
                if (j > 5) { break; }
                CatalogItem item = items[j];
                string shortname = item.ShortName;
                // A featured item without a short name is labelled with its full name.
                if (shortname.Equals(string.Empty))
                {
                    shortname = item.Name;
                }

                Grid.GridItems.Add(
                    new TuxedoCommandBarItem(shortname, i++, this, "FEATURED", item.ShortName,
                    System.Drawing.Color.Black, false, item.Icon, item.Icon));
            }

            Grid.SetSelectedIndex(selectedIndex);
            Grid.Invalidate();
        }
        /// <summary>
        /// Three kinds of ticker entries are handled: the inbox entry opens the inbox, a news story
        /// opens the news form on that story, and an expired-headlines entry starts a news-only
        /// update through the same progress control a full update uses. A request already running
        /// makes the expired case do nothing.
        /// </summary>
        private void NewsTicker_EventTickerClicked(object sender, object key)
        {
            logger.log(Level.INFO, "NewsTicker_EventTickerClicked({0})", key);
            InboxTickerNewsItem dItem = key as InboxTickerNewsItem;
            if (dItem != null)
            {
                menuItemInbox_Click(this, null);
            }
            else
            {
                NewsItem item = key as NewsItem;
                if (item != null)
                {
                    FormProperty[] properties = 
					    {
						    new FormProperty("TopNewsStory", item),
					    };

                    LoadForm(FormTypeFromAlias("NEWS"), properties);

                    UpdateNewsTicker();
                }
                else
                {
                    if (key is ExpiredTickerNewsItem)
                    {
                        // ProxyControl doubles as the busy flag; only one request may run at a
                        // time.
                        if (ProxyControl != null) { return; }
                        SupercallProxyServer ps = new SupercallProxyServer();

                        if (ps != null)
                        {
                            ScheduleUpdate_News(ps);

                            this.bUpdating = true;
                            this.ProxyControl = new ProxyServerProgressControl(this, ps);
                            if (this.ProxyControl != null)
                            {
                                this.Grid.OverrideDeviceCheck = true;
                                if (this.curForm != null)
                                {
                                    // With a child form open, the progress control is told its
                                    // parent is hidden; ShowDialog sets this back when the child
                                    // closes.
                                    this.ProxyControl.ParentVisible = false;
                                }
                                this.ProxyControl.Dock = DockStyle.Bottom;
                                this.ProxyControl.ProxyRequestCompleted += new ProxyRequestCompleted(ProxyControl_ProxyRequestCompleted);

                                this.Controls.Add(this.ProxyControl);
                                this.TabControl.Invalidate();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds Grid for the chosen tab and focuses the tab strip. On the DraroDor tab each
        /// name in ChannelOrder becomes an item whose ID is its position in that list, counted even
        /// for names with no registered plugin: with "NEWS,XYZ,WEATHER" and no XYZ plugin, the
        /// items get IDs 0 and 2, which FormTypeFromID maps back to NEWS and WEATHER.
        /// </summary>
        private void TabControl_TabItemSelected(object sender, int tabID)
        {
            logger.log(Level.INFO, "TabControl_TabItemSelected({0})", tabID);
            this.ActiveControl = TabControl;
            Grid.Initialize();
            this.GridType = (GridTypes)tabID;
            switch (this.GridType)
            {
                case GridTypes.DraroDorGrid:
                    {
                        string[] aryKnownPlugins = ExpressSettings.ChannelOrder.Split(',');
                        int iPos = 0;
                        foreach (string sPlugin in aryKnownPlugins)
                        {
                            RegisteredPlugin rp = ExpressSettings.Instance.GetPlugin(sPlugin);
                            if (rp != null)
                            {
                                Grid.GridItems.Add(
                                    new TuxedoCommandBarItem(rp.Shortdesc, iPos, this, rp.Longdesc1, rp.Longdesc2, rp.LargeImage, rp.SmallImage));
                            }
                            iPos++;
                        }
                    }
                    break;

                case GridTypes.ExtrasGrid:
                    {
                        // Opening the extras tab is reported as a channel action before the grid
                        // is rebuilt.
                        ChannelManagement.TrackAction("EXTRAS", "OPEN_CHANNEL");
                        UpdateExtrasGrid();
                    }
                    break;
            }

            // A hidden grid is not repainted; ShowControls makes it visible later.
            if (Grid.Visible) { Grid.Invalidate(); }
        }
        /// <summary>
        /// Pauses the ticker while a form opens. On the DraroDor grid the item ID is a ChannelOrder
        /// position; on the extras grid IDs 0 to 2 open catalog forms and higher IDs index the
        /// featured list, so ID 5 opens featured item 2. The featured index is checked against the
        /// current list before use.
        /// </summary>
        private void Grid_GridItemClicked(object sender, TuxedoCommandBarEventArgs e)
        {
            logger.log(Level.INFO, "Grid_GridItemClicked({0})", e);
            if (!ChannelsAccessible) { return; }
            this.ActiveControl = this.Grid;
            this.NewsTicker.Stop();

            // An empty form type sends the click to the extras branch, whether the grid is the
            // extras grid or a channel without a form type.
            string formType = (this.GridType == MainForm.GridTypes.DraroDorGrid) ? FormTypeFromID(e.Item.ID) : string.Empty;

            if (formType != string.Empty)
            {
                LoadForm(formType, null);

                string[] aryKnownPlugins = ExpressSettings.ChannelOrder.Split(',');

                // The ticker is rebuilt after the news channel closes, or after any channel when
                // CheckExpiredNews flagged stale news while it was open.
                if (aryKnownPlugins[e.Item.ID] == "NEWS" || this.bUpdateNews == true)
                    UpdateNewsTicker();
            }
            else
            {
                if (e.Item.ID < 3)
                {
                    LoadCatalogForm(e.Item.ID);
                }
                else
                {
                    int featureID = e.Item.ID - 3;
                    List<CatalogItem> items = CatalogSettings.Instance.GetFeaturedItems();
                    if (featureID < items.Count)
                    {
                        LoadProductForm(items[featureID], true);
                    }
                }
            }

            // ShowToolbar is reapplied after the form closes; the ticker restarts unless it has
            // focus.
            CommandBar.Visible = ExpressSettings.ShowToolbar;
            if ((this.ActiveControl != this.NewsTicker))
            {
                this.NewsTicker.Start();
            }
        }

        /// <summary>
        /// Focuses the command bar and dispatches by item ID to the same handlers the menu uses;
        /// the inbox is opened with a null EventArgs, as from the ticker.
        /// </summary>
        private void CommandBar_CommandBarItemClicked(object sender, TuxedoCommandBarEventArgs e)
        {
            logger.log(Level.INFO, "CommandBar_CommandBarItemClicked({0})", e);
            if (this.ActiveControl != this.CommandBar)
            {
                this.ActiveControl = this.CommandBar;
            }

            switch (e.Item.ID)
            {
                case CMD_UPDATE:
                    this.menuItemUpdate_Click(this, new EventArgs());
                    break;
                case CMD_ABOUT:
                    this.menuItemAbout_Click(this, new EventArgs());
                    break;
                case CMD_SHARE:
                    this.menuShare_Click(this, new EventArgs());
                    break;
                case CMD_EXIT:
                    this.menuExit_Click(this, new EventArgs());
                    break;
                case CMD_SETTINGS:
                    this.menuSettings_Click(this, new EventArgs());
                    break;
                case CMD_HELP:
                    this.menuItemHelp_Click(this, new EventArgs());
                    break;
                case CMD_ALERTS:
                    this.menuItemInbox_Click(this, null);
                    break;
            }
        }

        /// <summary>
        /// Completion of the upgrade-status query started by menuItemUpgradeCheck_Click. The
        /// request is read before the control is disposed. On success the response is processed and
        /// settings saved, then HandleUpgrade(true) either offers the upgrade or reports that the
        /// version is current.
        /// </summary>
        private void ProxyControl_ProxyRequestUpgradeStatusCompleted(object sender)
        {
            logger.info("ProxyControl_ProxyRequestUpgradeStatusCompleted");
            SupercallProxyServer ps = (SupercallProxyServer)ProxyControl.ProxyServer;
            Controls.Remove(ProxyControl);
            ProxyControl.Dispose();
            ProxyControl = null;

            bUpdating = false;
            if (ps.Success == true)
            {
                ps.ProcessResponse();
                ExpressSettings.SaveToCache();
                this.HandleUpgrade(true);
            }
            SetMainMenu(this.mainMenu1);
            this.TabControl.Invalidate();
            this.Grid.Invalidate();
        }
        /// <summary>
        /// Completion of a content update. The request object is captured before ProxyControl is
        /// disposed and nulled, which also ends the busy state. If closing was requested during the
        /// update, Close runs again and nothing is processed. On success the response is processed
        /// on this thread and the caches are written on a new thread through SaveToCache; the
        /// extras grid is rebuilt only when it is the tab on display.
        /// </summary>
        private void ProxyControl_ProxyRequestCompleted(object sender)
        {
            logger.info("ProxyControl_ProxyRequestCompleted");
            SupercallProxyServer ps = (SupercallProxyServer)ProxyControl.ProxyServer;
            Controls.Remove(ProxyControl);
            ProxyControl.Dispose();
            ProxyControl = null;

            bUpdating = false;

            if (bShutDown)
            {
                this.Close();
                return;
            }

            // Reset here so the grid's device check applies again once no request is running.
            this.Grid.OverrideDeviceCheck = false;

            if (ps.Success == true)
            {
                ps.ProcessResponse();
                HandleUpdateAlerts(AlertSettings.UnreadAlertsExist);

                if (this.GridType == MainForm.GridTypes.ExtrasGrid)
                {
                    TabControl_TabItemSelected(null, (int)this.GridType);
                }

                UpdateNewsTicker();

                // The UI thread does not wait for the cache writes; csSave keeps them from
                // overlapping another save.
                Thread tCache = new Thread(new ThreadStart(SaveToCache));
                tCache.Start();
            }

            SetMainMenu(this.mainMenu1);
            this.CommandBar.Invalidate();
            this.TabControl.Invalidate();
            this.Grid.Invalidate();
        }
        /// <summary>
        /// Teardown after a cancelled update: the same cleanup as completion, with nothing
        /// processed and the cursor reset.
        /// </summary>
        private void ProxyControl_ProxyRequestCancelled(object sender)
        {
            logger.info("ProxyControl_ProxyRequestCancelled");
            Controls.Remove(ProxyControl);
            ProxyControl.Dispose();
            ProxyControl = null;

            bUpdating = false;
            Cursor.Current = System.Windows.Forms.Cursors.Default;
            this.Grid.OverrideDeviceCheck = false;

            this.Menu = mainMenu1;
            this.TabControl.Invalidate();
            this.Grid.Invalidate();
        }
        /// <summary>
        /// Writes the channel settings and caches under csSave; runs on a worker thread after an
        /// interactive update and on the calling thread in DoUpdateAll.
        /// </summary>
        private void SaveToCache()
        {
            logger.entering("MainForm", "SaveToCache");
            lock (csSave)
            {
                MoneySettings.SaveToCache();
                NewsSettings.SaveToCache();
                WeatherCache.SaveToCache();
                AlertSettings.SaveToCache();
                SportsSettings.SaveToCache();
                SportsCache.SaveToCache();
                ShowbizSettings.SaveToCache();
                TravelSettings.SaveToCache();
                NewsItemsCache.SaveToCache();
            }
            logger.exiting("MainForm", "SaveToCache");
        }
        /// <summary>
        /// Makes the home screen visible and rebuilds the command bar from scratch with Update,
        /// Share, Inbox and Exit. Any unread-inbox marking is lost by the rebuild, so callers
        /// follow this with HandleUpdateAlerts.
        /// </summary>
        private void ShowControls()
        {
            this.SetMainMenu(this.mainMenu1);
            TabControl.Visible = true;
            this.ActiveControl = this.Grid;
            this.Grid.Visible = true;
            this.panel1.Visible = true;

            //create commandbar
            this.CommandBar.Clear();

            this.CommandBar.AddItem(new TuxedoCommandBarItem(SharedStrings.Update, CMD_UPDATE));
            this.CommandBar.AddItem(new TuxedoCommandBarItem(Strings.Share, CMD_SHARE));
            this.CommandBar.AddItem(new TuxedoCommandBarItem(Strings.Inbox, CMD_ALERTS));
            this.CommandBar.AddItem(new TuxedoCommandBarItem(Strings.Exit, CMD_EXIT));

            this.CommandBar.Visible = ExpressSettings.ShowToolbar;
        }
        /// <summary>
        /// Each ScheduleUpdate_ method adds its channel's requests to ps only when the channel's
        /// plugin is registered and its Update flag is set; otherwise ps is left unchanged.
        /// </summary>
        private void ScheduleUpdate_Money(SupercallProxyServer ps)
        {
            RegisteredPlugin rp = ExpressSettings.Instance.GetPlugin("STOCKS");
            if (rp != null)
            {
                if (rp.Update == true)
                    MoneySettings.Instance.UpdateAll(ps);
            }
        }
        private void ScheduleUpdate_News(SupercallProxyServer ps)
        {
            RegisteredPlugin rp = ExpressSettings.Instance.GetPlugin("NEWS");
            if (rp != null)
            {
                if (rp.Update == true)
                    NewsSettings.Instance.UpdateAll(ps);
            }
        }
        private void ScheduleUpdate_Showbiz(SupercallProxyServer ps)
        {
            RegisteredPlugin rp = ExpressSettings.Instance.GetPlugin("SHOWBIZ");
            if (rp != null)
            {
                if (rp.Update == true)
                    ShowbizSettings.Instance.UpdateAll(ps);
            }
        }
        private void ScheduleUpdate_Weather(SupercallProxyServer ps)
        {
            RegisteredPlugin rp = ExpressSettings.Instance.GetPlugin("WEATHER");
            if (rp != null)
            {
                if (rp.Update == true)
                    WeatherCache.Instance.UpdateAll(ps);
            }
        }
        private void ScheduleUpdate_Sports(SupercallProxyServer ps)
        {
            RegisteredPlugin rp = ExpressSettings.Instance.GetPlugin("SPORTS");
            if (rp != null)
            {
                if (rp.Update == true)
                    SportsSettings.Instance.UpdateAll(ps);
            }
        }
        private void ScheduleUpdate_Travel(SupercallProxyServer ps)
        {
            RegisteredPlugin rp = ExpressSettings.Instance.GetPlugin("TRAVEL");
            if (rp != null)
            {
                if (rp.Update == true)
                    TravelSettings.Instance.UpdateAll(ps);
            }
        }
        /// <summary>
        /// Starts a full update of all channels on one request carried by a progress control at the
        /// bottom of the form; its completed or cancelled event returns the form to idle. A null
        /// EventArgs, as passed from load, DoUpdateAll, UpdateContent and CheckExpiredNews-driven
        /// paths, marks the request as automatic.
        /// </summary>
        private void menuItemUpdate_Click(object sender, EventArgs e)
        {
            logger.log(Level.INFO, "menuItemUpdate_Click");
            if (ProxyControl != null) { return; }
            // Program memory is freed before the request and its progress control are created.
            Utility.FreeProgramMemory();
            SupercallProxyServer ps = new SupercallProxyServer();

            if (ps != null)
            {
                if (e == null) { ps.AutoUpdate = true; }
                ScheduleUpdate_News(ps);
                ScheduleUpdate_Weather(ps);
                ScheduleUpdate_Money(ps);
                ScheduleUpdate_Showbiz(ps);
                ScheduleUpdate_Travel(ps);
                ScheduleUpdate_Sports(ps);

                // Set before the progress control exists, so OnResize and UpdateContent see the
                // update as running from this point on.
                this.bUpdating = true;
                logger.log(Level.FINE, "channels scheduled...");

                this.ProxyControl = new ProxyServerProgressControl(this, ps);
                if (this.ProxyControl != null)
                {
                    this.Grid.OverrideDeviceCheck = true;
                    if (this.curForm != null)
                    {
                        this.ProxyControl.ParentVisible = false;
                    }
                    this.ProxyControl.Dock = DockStyle.Bottom;
                    this.ProxyControl.ProxyRequestCompleted += new ProxyRequestCompleted(ProxyControl_ProxyRequestCompleted);
                    this.ProxyControl.ProxyRequestCancelled += new ProxyRequestCancelled(ProxyControl_ProxyRequestCancelled);

                    this.Controls.Add(this.ProxyControl);
                    logger.log(Level.FINE, "ProxyControl added...");
                    this.TabControl.Invalidate();
                    this.Grid.Invalidate();
                }
            }
        }
        private void menuShare_Click(object sender, EventArgs e)
        {
            logger.log(Level.INFO, "menuShare_Click");
            BaseForm form = new ShareForm();

            ShowDialog(form);
        }
        /// <summary>
        /// Shows the inbox modally. Unread state is sampled before and after; the highlight and
        /// ticker are rebuilt only when it changed. If the inbox ended on the extras view, the
        /// extras tab is selected and pending requests are left for a later close.
        /// </summary>
        private void menuItemInbox_Click(object sender, EventArgs e)
        {
            logger.log(Level.INFO, "menuItemInbox_Click");
            bool bAlertsExist = AlertSettings.UnreadAlertsExist;

            AlertsForm form = new AlertsForm(null);
            ShowDialog(form);

            if (form.ViewType == AlertsForm.ViewTypes.Extras)
            {
                this.TabControl.SetSelectedIndexToEnd(true);
            }
            else
            {
                bool bUpdatedAlertsExist = AlertSettings.UnreadAlertsExist;
                if (bAlertsExist != bUpdatedAlertsExist)
                {
                    HandleUpdateAlerts(bUpdatedAlertsExist);
                    UpdateNewsTicker();
                }

                // Requests recorded through RequestChannelFormOnClose or RequestProductFormOnClose
                // while the inbox was open are acted on now and cleared, so each runs once.
                if (this.ChannelAlias != string.Empty)
                {
                    LoadChannelForm(this.ChannelAlias);
                    this.ChannelAlias = string.Empty;
                }

                if (this.ProductId != string.Empty)
                {
                    LoadProductForm(this.ProductId);
                    this.ProductId = string.Empty;
                }
            }
        }
        private void menuExit_Click(object sender, EventArgs e)
        {
            logger.log(Level.INFO, "menuExit_Click");
            this.Close();
        }
        private void menuItemHelp_Click(object sender, EventArgs e)
        {
            logger.log(Level.INFO, "menuItemHelp_Click");
            Utility.ShowHelp("DraroDor-Extras.htm");
        }
        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            logger.log(Level.INFO, "menuItemAbout_Click");
            Helper.ShowPexAboutForm(this);
        }
        /// <summary>
        /// ChannelOrder is sampled before the settings form; the DraroDor grid is rebuilt only if
        /// the order changed while that grid is on display.
        /// </summary>
        private void menuSettings_Click(object sender, EventArgs e)
        {
            logger.log(Level.INFO, "menuSettings_Click");
            string cachedChannelOrder = ExpressSettings.ChannelOrder;
            Helper.ShowPexSettingsForm(this);
            this.CommandBar.Visible = ExpressSettings.ShowToolbar;
            if ((this.GridType == GridTypes.DraroDorGrid) && (cachedChannelOrder != ExpressSettings.ChannelOrder))
            {
                TabControl_TabItemSelected(null, (int)this.GridType);
            }
        }
        /// <summary>
        /// With a known upgrade URL the download starts directly; otherwise a status request is
        /// sent first, and its completion handler decides through HandleUpgrade whether to offer
        /// the upgrade.
        /// </summary>
        private void menuItemUpgradeCheck_Click(object sender, EventArgs e)
        {
            logger.log(Level.INFO, "menuItemUpgradeCheck_Click");
            if (ProxyControl != null) { return; }
            if (ExpressSettings.UpgradeURL.Length != 0)
            {
                StartUpgrade();
            }
            else
            {
                SupercallProxyServer ps = new SupercallProxyServer(true);

                if (ps != null)
                {
                    ps.Items.Add(new SupercallUpgradeStatus());
                    this.ProxyControl = new ProxyServerProgressControl(this, ps);
                    if (this.ProxyControl != null)
                    {
                        this.Grid.OverrideDeviceCheck = true;
                        if (this.curForm != null)
                        {
                            this.ProxyControl.ParentVisible = false;
                        }
                        this.ProxyControl.Dock = DockStyle.Bottom;
                        this.ProxyControl.ProxyRequestCompleted += new ProxyRequestCompleted(ProxyControl_ProxyRequestUpgradeStatusCompleted);

                        this.Controls.Add(this.ProxyControl);
                        this.TabControl.Invalidate();
                        this.Grid.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Pending navigation requests filled by the Request...OnClose methods and consumed by
        /// menuItemInbox_Click; empty means none.
        /// </summary>
        string ChannelAlias = string.Empty;
        string ProductId = string.Empty;
        public void RequestChannelFormOnClose(string alias)
        {
            this.ChannelAlias = alias;
        }

        public void RequestProductFormOnClose(string id)
        {
            this.ProductId = id;
        }

        /// <summary>
        /// Opens a channel by alias, then selects the matching tab. A registered alias opens its
        /// form and selects the DraroDor tab; the aliases DRARODOR and EXTRAS only select their
        /// tab; any other alias leaves gridType INVALID and the tab unchanged.
        /// </summary>
        private void LoadChannelForm(string alias)
        {
            logger.entering("MainForm", "LoadChannelForm", alias);
            MainForm.GridTypes gridType = GridTypes.INVALID;

            string formType = FormTypeFromAlias(alias);
            if (formType != string.Empty)
            {
                gridType = GridTypes.DraroDorGrid;
                LoadForm(formType, null);
            }
            else
            {
                switch (alias)
                {
                    case "DRARODOR":
                        gridType = GridTypes.DraroDorGrid;
                        break;
                    case "EXTRAS":
                        gridType = GridTypes.ExtrasGrid;
                        break;
                }
            }

            switch (gridType)
            {
                case MainForm.GridTypes.DraroDorGrid:
                    this.TabControl.SetSelectedIndexToStart(true);
                    break;
                case MainForm.GridTypes.ExtrasGrid:
                    this.TabControl.SetSelectedIndexToEnd(true);
                    break;
            }
            logger.exiting("MainForm", "LoadChannelForm");
        }
        /// <summary>
        /// Reverse of FormTypeFromAlias: returns the alias of the first plugin named in
        /// ChannelOrder whose form type equals formType, or empty when none does. Plugins not
        /// listed in ChannelOrder are not searched.
        /// </summary>
        private string AliasFromFormType(string formType)
        {
            string[] aryKnown = ExpressSettings.ChannelOrder.Split(',');
            RegisteredPlugin plugin;

            foreach (string t in aryKnown)
            {
                plugin = ExpressSettings.Instance.GetPlugin(t);
                if (plugin != null)
                {
                    if (plugin.FormType.Equals(formType))
                    {
                        return plugin.Alias;
                    }
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Returns empty when the alias has no registered plugin; callers treat empty as no channel
        /// form.
        /// </summary>
        private string FormTypeFromAlias(string alias)
        {
            RegisteredPlugin rp = ExpressSettings.Instance.GetPlugin(alias);
            if (rp != null)
            {
                return rp.FormType;
            }

            return string.Empty;
        }
        /// <summary>
        /// ID is a position in ChannelOrder as assigned in TabControl_TabItemSelected: with
        /// "NEWS,WEATHER,STOCKS", ID 1 gives the WEATHER plugin's form type, and a name without a
        /// plugin gives empty.
        /// </summary>
        private string FormTypeFromID(int ID)
        {
            string[] aryKnown = ExpressSettings.ChannelOrder.Split(',');

            RegisteredPlugin rp = ExpressSettings.Instance.GetPlugin(aryKnown[ID]);
            if (rp != null)
            {
                return rp.FormType;
            }

            return string.Empty;
        }
        /// <summary>
        /// Instantiates a type from its full name, taking the text before the first dot as the
        /// assembly name: "DraroDor.Forms.X" loads assembly DraroDor and asks it for
        /// DraroDor.Forms.X. A name with no dot has upper bound 0 and returns null. Any failure,
        /// including a type the assembly does not contain, is logged and returns null, so callers
        /// must check the result.
        /// </summary>
        private object CreateObject(string type_string)
        {
            logger.log(Level.INFO, "MainForm.CreateObject({0})", type_string);

            object returnVal = null;

            string[] args = type_string.Split('.');
            if (args.GetUpperBound(0) > 0)
            {
                try
                {
                    string strAssemblyName = args[0];
                    System.Reflection.Assembly asm = System.Reflection.Assembly.Load(strAssemblyName);
                    if (asm != null)
                    {
                        Type type = asm.GetType(type_string);
                        returnVal = Activator.CreateInstance(type);

                        if (returnVal == null)
                        {
                            logger.log(Level.WARNING, "Activator.CreateInstance({0}) failed", type);
                        }
                    }
                    else
                    {
                        logger.log(Level.WARNING, "Assembly.Load({0}) failed", strAssemblyName);
                    }
                }
                catch (Exception e)
                {
                    logger.log(Level.SEVERE, "CreateObject failed - {0}", e.Message);
                }
                catch
                {
                    logger.severe("CreateObject failed");
                }
            }

            return returnVal;
        }
        /// <summary>
        /// Creates a form from its type name, copies in only properties whose value is non-null,
        /// and shows it modally through ShowDialog if CanLaunch allows. If the form reports Extras
        /// as its return type, the extras tab is selected afterwards. The wait cursor set at the
        /// start is reset at the end, also when creation fails.
        /// </summary>
        private void LoadForm(string form_type_string, FormProperty[] properties)
        {
            logger.log(Level.INFO, "MainForm.LoadForm({0})", form_type_string);

            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            Utility.FreeProgramMemory();

            BaseForm form = CreateObject(form_type_string) as BaseForm;
            if (form != null)
            {
                if (properties != null)
                {
                    foreach (FormProperty property in properties)
                    {
                        if (property.Value != null)
                        {
                            logger.log(Level.CONFIG, "form.SetFormProperty({0})", property);
                            form.SetFormProperty(property);
                        }
                    }
                }

                if (form.CanLaunch())
                {
                    // The main form is activated before the child is shown modally.
                    this.Activate();
                    this.ShowDialog(form);
                    if (form.ReturnType == BaseForm.CommonViewType.Extras)
                    {
                        TabControl.SetSelectedIndexToEnd(true);
                    }
                }
                else
                {
                    logger.warning("form.CanLaunch() returned false");
                }
            }
            Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Shows a child form modally and restores the home screen afterwards. curForm is set for
        /// the whole time the child is open, the ticker is paused only if it was visible, and the
        /// child is disposed on return. A shell message parked by HomeScreenMessage while the child
        /// was open is handled last.
        /// </summary>
        private void ShowDialog(BaseForm form)
        {
            // A running update's progress control is told its parent is hidden until the child
            // closes.
            if (this.ProxyControl != null)
            {
                this.ProxyControl.ParentVisible = false;
            }

            curForm = form;
            bool bTicker = false;
            if (this.NewsTicker.Visible)
            {
                bTicker = true;
                this.NewsTicker.Stop();
            }

            form.ShowDialog();

            // While an update is still running the wait cursor comes back; otherwise the default
            // cursor is restored.
            if (this.ProxyControl != null)
            {
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                this.ProxyControl.ParentVisible = true;
            }
            else
            {
                Cursor.Current = System.Windows.Forms.Cursors.Default;
            }

            // Makes the form visible again if a channel form hid it through ChannelFormReady.
            if (!this.Visible)
            {
                this.Visible = true;
            }

            if (curForm != null)
            {
                curForm.Dispose();
            }

            curForm = null;

            if (bTicker)
            {
                this.NewsTicker.Start();
            }

            this.Activate();

            // The stored message is queued with BeginInvoke only after the child has closed, and
            // both slots are cleared so it runs once.
            if (this.WParam != IntPtr.Zero)
            {
                object[] pArgs = { this.WParam, this.LParam };
                BeginInvoke(new ShellMessageDelegate(this.HandleShellMessage), pArgs);
                this.WParam = IntPtr.Zero;
                this.LParam = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Looks up the catalog item by ID; an unknown ID shows a not-available message and returns
        /// false.
        /// </summary>
        private bool LoadProductForm(string pID)
        {
            bool bQuitApp = false;
            CatalogItem pItem = null;
            for (int i = 0; i < CatalogSettings.Instance.Items.Count; i++)
            {
                if (CatalogSettings.Instance.Items[i].ID == pID)
                {
                    pItem = CatalogSettings.Instance.Items[i];
                    break;
                }
            }

            if (pItem != null)
            {
                bQuitApp = LoadProductForm(pItem, false);
            }
            else
            {
                MessageBox.Show(Strings.ProductNotAvailable);
            }

            return bQuitApp;
        }
        /// <summary>
        /// When called from the extras grid, focus returns to the extras tab after the catalog form
        /// closes.
        /// </summary>
        private bool LoadProductForm(CatalogItem item, bool bCalledFromExtras)
        {
            bool bQuitApp = false;
            bool success = Helper.ShowPexCatalogForm(item, out bQuitApp);

            if (bCalledFromExtras)
            {
                this.TabControl.SetSelectedIndexToEnd(true);
            }

            return success;

        }
        /// <summary>
        /// formID 0 to 2 are the fixed extras entries, passed to the catalog form as text; the
        /// extras grid is rebuilt afterwards.
        /// </summary>
        private void LoadCatalogForm(int formID)
        {
            bool bQuitApp = false;

            Helper.ShowPexCatalogForm(formID.ToString(), out bQuitApp);
            UpdateExtrasGrid();
        }
        /// <summary>
        /// Rebuilds the ticker's message list, unless the ticker setting is off, in which case
        /// nothing changes. If the top news category is disabled the ticker is hidden and stopped.
        /// Otherwise the list starts with an inbox entry when unread alerts exist, then either two
        /// update-headlines entries when news is stale, or a header (or a placeholder when no
        /// stories are cached) followed by stories.
        /// </summary>
        private void UpdateNewsTicker()
        {
            logger.fine("UpdateNewsTicker");
            if (!ExpressSettings.ShowTopNewsTicker) { return; }
            bUpdateNews = false;
            bool bEnabled = NewsSettings.Instance.IsCategoryEnabled(NewsSettings.Instance.TopNewsCategoryID);

            if (bEnabled)
            {
                List<ISupportGetTickerText> list = new List<ISupportGetTickerText>();
                if (AlertSettings.UnreadAlertsExist)
                {
                    list.Add(new InboxTickerNewsItem());
                }

                List<NewsItem> items = NewsItemsCache.Instance.GetItemsForCategory(NewsSettings.Instance.TopNewsCategoryID);

                // News counts as stale 12 hours after the last update: updated at 08:00, it is
                // stale from just after 20:00. A DateLastUpdated of MinValue, meaning never
                // updated, is not treated as stale.
                DateTime dtStale = NewsSettings.Instance.DateLastUpdated.AddHours(12);

                if (DateTime.Now > dtStale && (NewsSettings.Instance.DateLastUpdated != DateTime.MinValue))
                {
                    list.Add(new ExpiredTickerNewsItem(Strings.UpdateHeadlines));
                    list.Add(new ExpiredTickerNewsItem(Strings.SelectHere));
                }
                else
                {
                    if (items.Count == 0)
                    {
                        string sText = Strings.FakeTitle;
                        CategoryItem catItem = NewsSettings.Instance.GetCategory(NewsSettings.Instance.TopNewsCategoryID);
                        // The placeholder has <CATID> replaced by the category title, or removed
                        // when the category is unknown.
                        sText = sText.Replace("<CATID>", ((catItem != null) ? catItem.CategoryTitle : string.Empty));
                        list.Add(new ExpiredTickerNewsItem(sText));
                    }
                    else
                    {
                        NewsItem hdrItem = new NewsItem();
                        hdrItem.Title = string.Format(Strings.TopStoriesFormat, NewsSettings.Instance.DateLastUpdated.ToString("M/d, hh:mm tt"));
                        list.Add(hdrItem);
                    }

                    foreach (NewsItem item in items)
                    {
                        // Stories are appended until the list holds more than 10 entries, so it
                        // ends at 11 at most: with an inbox entry and a header, 9 stories fit;
                        // with only the header, 10.
                        if (list.Count > 10) { break; }
                        list.Add(item);
                    }
                }

                // A ticker that has focus gets the new list with false and is not restarted;
                // otherwise it is loaded with true and started.
                if (this.ActiveControl != this.NewsTicker)
                {
                    this.NewsTicker.LoadMessageList(list, true);
                    this.NewsTicker.Start();
                }
                else
                {
                    this.NewsTicker.LoadMessageList(list, false);
                }
                this.NewsTicker.Visible = true;
            }
            else
            {
                logger.config("IsCategoryEnabled(TOP) = false");
                this.NewsTicker.Visible = false;
                this.NewsTicker.Stop();
            }
        }
        /// <summary>
        /// Offers a pending upgrade and returns true only when a required or critical upgrade is
        /// declined, which MainForm_Load treats as a reason to close. Accepting any offer starts
        /// the download through StartUpgrade. With no upgrade URL and bShowMessage true, the user
        /// is told the version is current.
        /// </summary>
        public bool HandleUpgrade(bool bShowMessage)
        {
            logger.entering("MainForm", "HandleUpgrade");

            bool bRet = false;

            if (ExpressSettings.UpgradeURL.Length != 0)
            {
                string sMessage = ExpressSettings.UpgradeMessage;
                bool bPerformUpgrade = false;

                if (ExpressSettings.UpgradeRequired || ExpressSettings.UpgradeCritical)
                {
                    // An empty server message falls back to the built-in required or optional
                    // upgrade text.
                    if (sMessage == string.Empty) { sMessage = Strings.RequiredUpgradeMsg; }

                    if (MessageBox.Show(sMessage, SharedStrings.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        bPerformUpgrade = true;
                    }
                    else
                    {
                        bRet = true;
                    }
                }
                else if (ExpressSettings.UpgradeOptional)
                {
                    // An optional upgrade is offered at most once every three days, and the check
                    // time is saved whether or not the user accepts: checked at noon on the 1st,
                    // it is next offered from noon on the 4th.
                    DateTime dtLastChecked = ExpressSettings.UpgradeLastChecked.AddDays(3);
                    DateTime dtNow = DateTime.Now;
                    if (dtNow >= dtLastChecked)
                    {
                        if (sMessage == string.Empty) { sMessage = Strings.OptionalUpgradeMsg; }

                        if (MessageBox.Show(sMessage, SharedStrings.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            bPerformUpgrade = true;
                        }
                        ExpressSettings.UpgradeLastChecked = dtNow;
                        ExpressSettings.SaveToCache();
                    }
                }
                else
                {
                    // A URL with none of the upgrade flags set is discarded.
                    ExpressSettings.UpgradeURL = string.Empty;
                }

                if (bPerformUpgrade)
                {
                    StartUpgrade();
                }
            }
            else if (bShowMessage)
            {
                MessageBox.Show(Strings.YouHaveLatestVersion, SharedStrings.AppName);
            }

            logger.exiting("MainForm", "HandleUpgrade", bRet);
            return bRet;
        }

        /// <summary>
        /// Completion of the upgrade download. The local path and the request are read before the
        /// control is disposed. Only a successful request that left a non-empty file starts the
        /// installer and closes the form; otherwise the failure message is shown and the app stays
        /// open.
        /// </summary>
        void ProxyControl_UpgradeRequestCompleted(object sender)
        {
            logger.info("ProxyControl_UpgradeRequestCompleted");
            ProxyServerBase ps = ProxyControl.ProxyServer;
            string LocalFile = ProxyControl.LocalFile;
            Controls.Remove(ProxyControl);
            ProxyControl.Dispose();
            ProxyControl = null;

            FileInfo fi = new FileInfo(LocalFile);
            bool bQuitApp = false;

            if ((ps.Success == true) && (fi.Exists) && (fi.Length > 0))
            {
                string justFileName = Path.GetFileName(ExpressSettings.UpgradeURL);

                MessageBox.Show((Strings.DownloadCompleteMsg + justFileName), SharedStrings.AppName, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                Upgrades.UpgradeManager.StartInstallUpgrade(LocalFile);
                bQuitApp = true;

            }
            else
            {
                MessageBox.Show(Strings.DownloadFailedMsg);
            }

            if (bQuitApp) { base.Close(); }
        }

        /// <summary>
        /// Marks the Inbox entries red when unread alerts exist and gives the command bar item and
        /// the menu the banged Inbox label; false restores the plain label and default colour. Each
        /// search stops at the first item with the CMD_ALERTS ID.
        /// </summary>
        private void HandleUpdateAlerts(bool bNewAlerts)
        {
            logger.log(Level.FINE, "HandleUpdateAlerts({0})", bNewAlerts);

            foreach (TuxedoCommandBarItem item in Grid.GridItems)
            {
                if (item.ID == CMD_ALERTS)
                {
                    if (bNewAlerts)
                    {
                        item.TextColor = System.Drawing.Color.Red;
                        item.UseTextColor = true;
                    }
                    else
                    {
                        item.UseTextColor = false;
                    }

                    break;
                }
            }

            for (int i = 0; i < this.CommandBar.Count; i++)
            {
                TuxedoCommandBarItem item = this.CommandBar.GetItem(i);
                if (item.ID == CMD_ALERTS)
                {
                    if (bNewAlerts)
                    {
                        item.Text = Strings.InboxBANG;
                        item.TextColor = System.Drawing.Color.Red;
                        item.UseTextColor = true;
                        this.menuItemInbox.Text = Strings.InboxBANG;
                    }
                    else
                    {
                        item.Text = Strings.Inbox;
                        item.UseTextColor = false;
                        this.menuItemInbox.Text = Strings.Inbox;
                    }
                    CommandBar.Invalidate();
                    break;
                }
            }
        }
        /// <summary>
        /// Downloads the file named by UpgradeURL to a local path built from its file name, through
        /// a silent progress control created without a parent form. The thread starts before the
        /// control is added to the form, and ProxyControl_UpgradeRequestCompleted takes over when
        /// it ends.
        /// </summary>
        private void StartUpgrade()
        {
            logger.info("StartUpgrade");
            ProxyServerBase ps = new ProxyServerBase();
            ProxyControl = new ProxyServerProgressControl(null, ps, false, ProxyServerProgressControl.ProxyTypes.Upgrade);
            if (ProxyControl != null)
            {
                ps.Silent = true;
                string justFileName = Path.GetFileName(ExpressSettings.UpgradeURL);
                ProxyControl.LocalFile = Upgrades.UpgradeManager.CalcUpgradeFilePathName(justFileName);

                ProxyControl.RemoteFile = ExpressSettings.UpgradeURL;
                ProxyControl.Dock = DockStyle.Bottom;
                ProxyControl.ProxyRequestCompleted += new ProxyRequestCompleted(ProxyControl_UpgradeRequestCompleted);

                ProxyControl.StartThread();
                this.Controls.Add(ProxyControl);
            }
        }
        private void DoCheckExpiredNews()
        {
            UpdateNewsTicker();
        }
        /// <summary>
        /// Timer callback. When news is stale and no child form is open, the ticker is rebuilt on
        /// the UI thread through Invoke; with a child open the rebuild is deferred by setting
        /// bUpdateNews. The stale test is the same 12-hour rule as in UpdateNewsTicker.
        /// </summary>
        private void CheckExpiredNews()
        {
            DateTime dtStale = NewsSettings.Instance.DateLastUpdated.AddHours(12);
            if (DateTime.Now > dtStale && (NewsSettings.Instance.DateLastUpdated != DateTime.MinValue))
            {
                if (this.curForm == null)
                {
                    Invoke(this.delegateCheckNews);
                }
                else
                {
                    this.bUpdateNews = true;
                }
            }
        }
        /// <summary>
        /// With no child form open, starts the normal visible update. With a child open, builds the
        /// same automatic request and runs it synchronously with ps.Process on the calling thread,
        /// saving caches only when ProcessResponse returns true; no progress control is created and
        /// ProxyControl and bUpdating are not touched.
        /// </summary>
        private void DoUpdateAll()
        {
            if (this.curForm == null)
            {
                this.menuItemUpdate_Click(this, null);
            }
            else
            {
                Utility.FreeProgramMemory();
                SupercallProxyServer ps = new SupercallProxyServer();
                if (ps != null)
                {
                    ps.AutoUpdate = true;
                    ScheduleUpdate_News(ps);
                    ScheduleUpdate_Weather(ps);
                    ScheduleUpdate_Money(ps);
                    ScheduleUpdate_Showbiz(ps);
                    ScheduleUpdate_Travel(ps);
                    ScheduleUpdate_Sports(ps);
                    ps.Process();
                    if (ps.ProcessResponse())
                    {
                        SaveToCache();
                    }
                }
            }
        }
        /// <summary>
        /// Timer callback that starts an automatic update once the stored next-run time has passed.
        /// Nothing happens when automatic updates are off, in the first 30 seconds after midnight
        /// on a Pocket PC (00:00:00 to 00:00:29), or when no next-run time is stored.
        /// </summary>
        private void AutoUpdate()
        {
            logger.info("AutoUpdate");
            if (ExpressSettings.AutoUpdateType == ExpressSettings.AutoUpdateTypes.None)
            {
                logger.info("AutoUpdateType == None");
                return;
            }

            DateTime dtNow = DateTime.Now;
            if ((Configuration.IsPocketPC == true) && (dtNow.Hour == 0) && (dtNow.Minute == 0) && (dtNow.Second < 30))
            {
                return;
            }

            /* Check to see if I am at a time to schedule updates */
            DateTime dtNextRun = DateTime.MinValue;

            RegistryKey KeyLocalMachine = Registry.LocalMachine;
            RegistryKey Key = KeyLocalMachine.OpenSubKey("SOFTWARE\\Dranerel\\Express");
            if (Key != null)
            {
                string sNextRun = (string)Key.GetValue("NextAutoUpdate", string.Empty);
                Key.Close();
                if (sNextRun != string.Empty)
                {
                    dtNextRun = Utility.ParseDateTime(sNextRun);
                }
            }

            // The connectivity, battery and call checks below return without moving the next-run
            // time, so the check repeats on later ticks until they pass.
            if (((dtNextRun.Equals(DateTime.MinValue) == false) && (DateTime.Now > dtNextRun)))
            {
                logger.log(Level.CONFIG, "Begin AutoUpdate... nxtrun={0}, Now={1}", dtNextRun, DateTime.Now);
                // Skipped only when the radio is off, no network connection exists and no cradle
                // is present; any one of them lets the update go ahead.
                if (Microsoft.WindowsMobile.Status.SystemState.PhoneRadioOff && Microsoft.WindowsMobile.Status.SystemState.ConnectionsNetworkCount == 0 && Microsoft.WindowsMobile.Status.SystemState.CradlePresent == false)
                {
                    logger.warning("NO conectivity during autoupdate.");
                    return;   //no need to do autoupdate
                }
                if (Microsoft.WindowsMobile.Status.SystemState.PowerBatteryStrength <= BatteryLevel.Low)
                {
                    logger.warning("LOW battery state during autoupdate.");
                    return;   //no need to do autoupdate
                }
                if (Microsoft.WindowsMobile.Status.SystemState.PhoneCallTalking || (0 < Microsoft.WindowsMobile.Status.SystemState.PhoneActiveCallCount))
                {
                    logger.warning("OTP state during autoupdate.");
                    return;   //no need to do autoupdate
                }
                // The next-run time is advanced before the update starts, so later ticks do not
                // see an elapsed time while this update is in progress.
                Utility.CalcNextAutoUpdateTime(false);

                // With no child open the update goes through Invoke onto the UI thread; with a
                // child open DoUpdateAll is called directly and takes its silent path on this
                // thread.
                if (this.curForm == null)
                {
                    Invoke(this.delegateUpdateAll);
                }
                else
                {
                    this.DoUpdateAll();
                }
            }
            else
            {
                logger.log(Level.CONFIG, "autoupdate check, nxtrun={0}, Now={1}", dtNextRun, DateTime.Now);
            }
        }

        #region IProvideCommonService Members
        /// <summary>
        /// Shows the share form modally with the given content and context, then disposes it; owner
        /// is not used.
        /// </summary>
        public void ShareContent(object owner, ShareContext context, object content)
        {
            ShareContentForm form = new ShareContentForm();
            form.Content = content;
            form.Context = context;
            form.ShowDialog();
            form.Dispose();
        }
        /// <summary>
        /// Every service call follows one frame: remember ProvideServiceOwner, set it to the caller
        /// (null when owner is not a BaseForm), run the service form, reactivate the caller, then
        /// restore the previous owner so nested calls unwind in order. The return value is true
        /// when the service form returned CommonViewType.MainForm. If the search form cannot be
        /// created, result stays empty and false is returned.
        /// </summary>
        public bool Search(object owner, out string result)
        {
            logger.entering("IProvideCommonService", "Search");
            result = string.Empty;

            bool bAppShutdown = false;
            BaseForm OldProvideServiceOwner = ProvideServiceOwner;
            ProvideServiceOwner = owner as BaseForm;
            ISearchServiceForm sForm = CreateObject(FormTypeFromAlias("411SRCH")) as ISearchServiceForm;
            if (sForm != null)
            {
                result = sForm.Search();
                bAppShutdown = (sForm.GetReturnType() == CommonViewType.MainForm);
            }

            if (ProvideServiceOwner != null)
            {
                ProvideServiceOwner.Activate();
            }
            ProvideServiceOwner = OldProvideServiceOwner;
            logger.exiting("IProvideCommonService", "Search", result);
            return bAppShutdown;
        }
        /// <summary>
        /// Each map call creates a fresh MAPS form; if it cannot be created the call returns false
        /// without showing anything.
        /// </summary>
        public bool MapAll(object owner, MapAllData data)
        {
            logger.entering("IProvideCommonService", "MapAll", data);
            bool bAppShutdown = false;
            BaseForm OldProvideServiceOwner = ProvideServiceOwner;
            ProvideServiceOwner = owner as BaseForm;

            IMappingServiceForm mForm = CreateObject(FormTypeFromAlias("MAPS")) as IMappingServiceForm;
            if (mForm != null)
            {
                CommonViewType type = mForm.MapAll(data);
                bAppShutdown = (type == CommonViewType.MainForm);
            }

            if (ProvideServiceOwner != null)
            {
                ProvideServiceOwner.Activate();
            }
            ProvideServiceOwner = OldProvideServiceOwner;
            logger.exiting("IProvideCommonService", "MapAll", bAppShutdown);
            return bAppShutdown;
        }
        public bool MapLocation(object owner, string location, string cc)
        {
            logger.entering("IProvideCommonService", "MapLocation", location, cc);
            bool bAppShutdown = false;
            BaseForm OldProvideServiceOwner = ProvideServiceOwner;
            ProvideServiceOwner = owner as BaseForm;

            IMappingServiceForm mForm = CreateObject(FormTypeFromAlias("MAPS")) as IMappingServiceForm;
            if (mForm != null)
            {
                CommonViewType type = mForm.MapAddress(location, cc);
                bAppShutdown = (type == CommonViewType.MainForm);
            }

            if (ProvideServiceOwner != null)
            {
                ProvideServiceOwner.Activate();
            }
            ProvideServiceOwner = OldProvideServiceOwner;
            logger.exiting("IProvideCommonService", "MapLocation", bAppShutdown);
            return bAppShutdown;
        }
        /// <summary>
        /// The true flag asks for a route to the location; DirectionsFrom passes false.
        /// </summary>
        public bool DirectionsTo(object owner, string location, string cc)
        {
            logger.entering("IProvideCommonService", "DirectionsTo", location, cc);
            bool bAppShutdown = false;
            BaseForm OldProvideServiceOwner = ProvideServiceOwner;
            ProvideServiceOwner = owner as BaseForm;

            IMappingServiceForm mForm = CreateObject(FormTypeFromAlias("MAPS")) as IMappingServiceForm;
            if (mForm != null)
            {
                CommonViewType type = mForm.RouteAddress(location, cc, true);
                bAppShutdown = (type == CommonViewType.MainForm);
            }

            if (ProvideServiceOwner != null)
            {
                ProvideServiceOwner.Activate();
            }
            ProvideServiceOwner = OldProvideServiceOwner;
            logger.exiting("IProvideCommonService", "DirectionsTo", bAppShutdown);
            return bAppShutdown;
        }
        public bool DirectionsFrom(object owner, string location, string cc)
        {
            logger.entering("IProvideCommonService", "DirectionsFrom", location, cc);
            bool bAppShutdown = false;
            BaseForm OldProvideServiceOwner = ProvideServiceOwner;
            ProvideServiceOwner = owner as BaseForm;
            IMappingServiceForm mForm = CreateObject(FormTypeFromAlias("MAPS")) as IMappingServiceForm;
            if (mForm != null)
            {
                CommonViewType type = mForm.RouteAddress(location, cc, false);
                bAppShutdown = (type == CommonViewType.MainForm);
            }

            if (ProvideServiceOwner != null)
            {
                ProvideServiceOwner.Activate();
            }
            ProvideServiceOwner = OldProvideServiceOwner;
            logger.exiting("IProvideCommonService", "DirectionsFrom", bAppShutdown);
            return bAppShutdown;
        }
        /// <summary>
        /// Returns LoadProductForm's result under the same owner frame as the other service calls.
        /// </summary>
        public bool DisplayProduct(object owner, string ProductId)
        {
            logger.entering("IProvideCommonService", "DisplayProduct", ProductId);
            BaseForm OldProvideServiceOwner = ProvideServiceOwner;
            ProvideServiceOwner = owner as BaseForm;
            bool bAppShutdown = LoadProductForm(ProductId);

            if (ProvideServiceOwner != null)
            {
                ProvideServiceOwner.Activate();
            }
            ProvideServiceOwner = OldProvideServiceOwner;

            logger.exiting("IProvideCommonService", "DisplayProduct", bAppShutdown);
            return bAppShutdown;
        }
        /// <summary>
        /// Looks up the category by ID; an unknown ID shows nothing and returns false with
        /// bPurchased false.
        /// </summary>
        public bool DisplayCategory(object owner, string CategoryId, out bool bPurchased)
        {
            logger.entering("IProvideCommonService", "DisplayCategory", CategoryId);
            BaseForm OldProvideServiceOwner = ProvideServiceOwner;
            ProvideServiceOwner = owner as BaseForm;
            bool bAppShutdown = false;
            bPurchased = false;
            CatalogCategory catCategory = null;

            foreach (CatalogCategory cat in CatalogSettings.Instance.Categories)
            {
                if (cat.ID.Equals(CategoryId))
                {
                    catCategory = cat;
                    break;
                }
            }

            if (catCategory != null)
            {
                bAppShutdown = Helper.ShowPexCatalogForm(catCategory, out bPurchased);
            }

            if (ProvideServiceOwner != null)
            {
                ProvideServiceOwner.Activate();
            }
            ProvideServiceOwner = OldProvideServiceOwner;

            logger.exiting("IProvideCommonService", "DisplayCategory", bAppShutdown);
            return bAppShutdown;
        }
        /// <summary>
        /// Shows one alert, or a not-available message when the ID is unknown or the alert has
        /// expired; returns false in every case.
        /// </summary>
        public bool DisplayAlert(object owner, string messageId)
        {
            logger.entering("IProvideCommonService", "DisplayAlert", messageId);
            BaseForm OldProvideServiceOwner = ProvideServiceOwner;
            ProvideServiceOwner = owner as BaseForm;
            AlertItem item = null;
            bool bIsExpired = false;

            foreach (AlertItem oitem in AlertSettings.Instance.Items)
            {
                if (oitem.ID.Equals(messageId))
                {
                    if (oitem.IsExpired())
                    {
                        bIsExpired = true;
                    }

                    item = oitem;
                    break;
                }
            }

            if ((bIsExpired) || (item == null))
            {
                MessageBox.Show(Strings.AlertNotAvailable);
            }
            else
            {
                AlertsForm form = new AlertsForm(item);
                form.ShowDialog();
                form.Dispose();
            }

            if (ProvideServiceOwner != null)
            {
                ProvideServiceOwner.Activate();
            }
            ProvideServiceOwner = OldProvideServiceOwner;

            logger.exiting("IProvideCommonService", "DisplayAlert");
            return false;
        }
        /// <summary>
        /// The first ready channel hides the main form; later ones only join ActiveChannels. During
        /// a service call only the calling form is hidden and the list is left unchanged.
        /// </summary>
        public void ChannelFormReady(string alias, object channel)
        {
            if (this.ProvideServiceOwner != null)
            {
                ProvideServiceOwner.Visible = false;
                return;
            }

            if (this.ActiveChannels.Count == 0)
            {
                this.Visible = false;
            }

            ActiveChannels.Add(channel);
        }
        /// <summary>
        /// Mirror of ChannelFormReady: the main form reappears when the last active channel closes,
        /// and a service caller is shown again instead.
        /// </summary>
        public void ChannelFormClosing(object channel)
        {
            if (this.ProvideServiceOwner != null)
            {
                ProvideServiceOwner.Visible = true;
                return;
            }

            ActiveChannels.Remove(channel);
            if (ActiveChannels.Count == 0)
            {
                this.Visible = true;
            }
        }
        /// <summary>
        /// Backdates DailyLastUpdated to three days before today and refreshes the advertising,
        /// call-now and catalog content, then starts an automatic update unless one is already
        /// running.
        /// </summary>
        public void UpdateContent()
        {
            logger.log(Level.FINE, "UpdateContent(), Lang={0}", ExpressSettings.Language);
            ExpressSettings.DailyLastUpdated = DateTime.Today.AddDays(-3);
            AdvertisingCache.Instance.RefreshContent(true);
            CallNowCache.Instance.RefreshContent(true);
            CatalogSettings.Instance.RefreshContent(true);

            if (this.bUpdating == true) { return; }

            this.menuItemUpdate_Click(this, null);
        }
        #endregion

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the menu and controls with every area hidden until ShowControls runs; menu texts
        /// start empty and are filled by LocalizeForm. panel1 fills the form, holding TabControl as
        /// an 18-pixel strip on its left and Grid in the rest, while CommandBar docks at the bottom
        /// and NewsTicker at the top. KeyPreview lets MainForm_KeyDown and MainForm_KeyUp see keys
        /// before the focused control.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemUpdate = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemInbox = new System.Windows.Forms.MenuItem();
            this.menuShare = new System.Windows.Forms.MenuItem();
            this.menuItemUpgradeCheck = new System.Windows.Forms.MenuItem();
            this.menuShareSeparator = new System.Windows.Forms.MenuItem();
            this.menuSettings = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.menuExitSeparator = new System.Windows.Forms.MenuItem();
            this.menuExit = new System.Windows.Forms.MenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.Grid = new DraroDor.Controls.TuxedoGrid();
            this.TabControl = new DraroDor.Controls.DraroDorTabControl();
            this.CommandBar = new TuxedoCommandBar();
            this.NewsTicker = new VerticalTickerControl();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemUpdate);
            this.mainMenu1.MenuItems.Add(this.menuItemMenu);
            // 
            // menuItemUpdate
            // 
            this.menuItemUpdate.Text = "";
            this.menuItemUpdate.Click += new System.EventHandler(this.menuItemUpdate_Click);
            // 
            // menuItemMenu
            // 
            this.menuItemMenu.MenuItems.Add(this.menuItemInbox);
            this.menuItemMenu.MenuItems.Add(this.menuShare);
            this.menuItemMenu.MenuItems.Add(this.menuItemUpgradeCheck);
            this.menuItemMenu.MenuItems.Add(this.menuShareSeparator);
            this.menuItemMenu.MenuItems.Add(this.menuSettings);
            this.menuItemMenu.MenuItems.Add(this.menuItemAbout);
            this.menuItemMenu.MenuItems.Add(this.menuItemHelp);
            this.menuItemMenu.MenuItems.Add(this.menuExitSeparator);
            this.menuItemMenu.MenuItems.Add(this.menuExit);
            this.menuItemMenu.Text = "";
            // 
            // menuItemInbox
            // 
            this.menuItemInbox.Text = "";
            this.menuItemInbox.Click += new System.EventHandler(this.menuItemInbox_Click);
            // 
            // menuShare
            // 
            this.menuShare.Text = "";
            this.menuShare.Click += new System.EventHandler(this.menuShare_Click);
            // 
            // menuItemUpgradeCheck
            // 
            this.menuItemUpgradeCheck.Text = "";
            this.menuItemUpgradeCheck.Click += new System.EventHandler(this.menuItemUpgradeCheck_Click);
            // 
            // menuShareSeparator
            // 
            this.menuShareSeparator.Text = "-";
            // 
            // menuSettings
            // 
            this.menuSettings.Text = "";
            this.menuSettings.Click += new System.EventHandler(this.menuSettings_Click);
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Text = "";
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Text = "";
            this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
            // 
            // menuExitSeparator
            // 
            this.menuExitSeparator.Text = "-";
            // 
            // menuExit
            // 
            this.menuExit.Text = "";
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // panel1
            // 
            this.panel1.Visible = false;
            this.panel1.Controls.Add(this.Grid);
            this.panel1.Controls.Add(this.TabControl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            // 
            // Grid
            // 
            this.Grid.Visible = false;
            this.Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Grid.Name = "Grid";
            this.Grid.TabIndex = 1;
            // 
            // TabControl
            // 
            this.TabControl.Visible = false;
            this.TabControl.Dock = System.Windows.Forms.DockStyle.Left;
            this.TabControl.Name = "TabControl";
            this.TabControl.Size = new System.Drawing.Size(18, 222);
            this.TabControl.TabIndex = 0;
            // 
            // CommandBar
            // 
            this.CommandBar.Visible = false;
            this.CommandBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.CommandBar.Name = "CommandBar";
            this.CommandBar.TabIndex = 1;
            // 
            // NewsTicker
            // 
            this.NewsTicker.Visible = false;
            this.NewsTicker.Dock = System.Windows.Forms.DockStyle.Top;
            this.NewsTicker.Name = "NewsTicker";
            this.NewsTicker.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.CommandBar);
            this.Controls.Add(this.NewsTicker);
            this.KeyPreview = true;
            this.Name = "MainForm";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Receives WM_CUSTOMMSG for the main form. With a child form open, the parameters are
        /// parked in MainForm.WParam and LParam and all open forms are asked to close, so
        /// ShowDialog handles the message once the modal chain unwinds. Otherwise
        /// HandleShellMessage is queued with BeginInvoke, so WndProc returns before the channel
        /// form is shown. Every message, handled or not, then goes to the base WndProc.
        /// </summary>
        private class HomeScreenMessage : MessageWindow
        {
            protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message msg)
            {
                if (msg.Msg == MainForm.WM_CUSTOMMSG)
                {
                    if (MainForm.Instance.curForm != null)
                    {
                        MainForm.Instance.WParam = msg.WParam;
                        MainForm.Instance.LParam = msg.LParam;
                        MainForm.Instance.curForm.CloseAllForms();
                        MainForm.Instance.Activate();
                    }
                    else
                    {
                        MainForm.Instance.Activate();
                        object[] pArgs = { msg.WParam, msg.LParam };
                        MainForm.Instance.BeginInvoke(new MainForm.ShellMessageDelegate(MainForm.Instance.HandleShellMessage), pArgs);
                    }
                }
                base.WndProc(ref msg);
            }
        }
    }
}
