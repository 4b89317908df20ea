/*
 * Shows a Windows CE preferences dialog that loads the application settings into tabbed controls
 * and writes them back when the form closes. The constructor localizes the captions, fills the
 * language list, copies the settings into the controls, opens the requested tab and sets the
 * result to Cancel by default. Every close goes through the Closing handler. Unless Cancel was
 * pressed, it checks the downloads folder, copies the control values into UILogic.Settings and
 * Logic.Settings, trims the personal news list and saves both stores to disk. Feed changes are
 * made at once through Logic by the feed dialogs and the Delete item, and _SavingRequired records
 * them so that a cancelled close still saves them. The update check runs through WebServicesLogic,
 * and its completion is passed back to the UI thread before any control is touched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

using BeldeRia.NI3.Pocket.Objects;

namespace BeldeRia.NI3.Pocket.Client
{
	/// <summary>
	/// Preferences dialog. It loads controls from UILogic.Settings and Logic.Settings, and writes
	/// them back on close unless Cancel was pressed.
	/// </summary>
	public class PreferencesForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabGeneral;
		private System.Windows.Forms.TabPage tabFeeds;
		private System.Windows.Forms.CheckBox chkShowSplash;
		private System.Windows.Forms.TabPage tabProxy;
		private System.Windows.Forms.TabPage tabAbout;
		private System.Windows.Forms.Label lblLanguage;
		private System.Windows.Forms.ComboBox cboLanguage;
		private System.Windows.Forms.CheckBox chkAutoCheckUpdate;
		/// <summary>
		/// Read-only spinner holding the list-size choices from 500 down to 50 in steps of 50. On
		/// save its text is parsed as an integer into Logic.Settings.NewsListMaxItems.
		/// </summary>
		private System.Windows.Forms.DomainUpDown txtNewsListMaxItems;
		private System.Windows.Forms.Label lblNewsListMaxItems;
		/// <summary>
		/// Soft input panel, enabled by the GotFocus handler of each text box and disabled by its
		/// LostFocus handler.
		/// </summary>
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.MenuItem btnSave;
		private System.Windows.Forms.MenuItem btnCancel;
		private System.Windows.Forms.ListView lvwFeeds;
		private System.Windows.Forms.ColumnHeader colFeedTitle;
		private System.Windows.Forms.CheckBox chkRefreshFeedsOnStartup;
		private System.Windows.Forms.Button btnFindFeeds;
		private System.Windows.Forms.Button btnAddFeed;
		private System.Windows.Forms.Label lblFeedRefreshTimeInterval;
		/// <summary>
		/// Read-only spinner holding refresh intervals in minutes from 90 down to 10 in steps of
		/// 10. It is read back with Int32.Parse into UILogic.Settings.FeedRefreshTimeInterval.
		/// </summary>
		private System.Windows.Forms.DomainUpDown txtFeedRefreshTimeInterval;
		private System.Windows.Forms.LinkLabel lnkCopyright;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Button btnCheckUpdate;
		private System.Windows.Forms.ColumnHeader colFeedUrl;
		private System.Windows.Forms.ContextMenu mnuFeeds;
		private System.Windows.Forms.MenuItem mnuFeedsVisitSite;
		private System.Windows.Forms.MenuItem mnuFeedsSep1;
		private System.Windows.Forms.MenuItem mnuFeedsEdit;
		private System.Windows.Forms.MenuItem mnuFeedsDelete;
		private System.Windows.Forms.CheckBox chkUseProxy;
		/// <summary>
		/// Panel around the four proxy fields. Its Enabled state follows chkUseProxy, both on load
		/// and on every check change.
		/// </summary>
		private System.Windows.Forms.Panel grpProxy;
		private System.Windows.Forms.TextBox txtProxyUser;
		private System.Windows.Forms.Label lblProxyUser;
		private System.Windows.Forms.TextBox txtProxyPort;
		private System.Windows.Forms.Label lblProxyPort;
		private System.Windows.Forms.TextBox txtProxyAddress;
		private System.Windows.Forms.Label lblProxyAddress;
		private System.Windows.Forms.TextBox txtProxyPassword;
		private System.Windows.Forms.Label lblProxyPassword;
		/// <summary>
		/// Icons for the feed list. Index 0 marks a feed with no parse error, and index 1 marks a
		/// feed whose last parse failed.
		/// </summary>
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.TabPage tabDownloads;
		private System.Windows.Forms.TextBox txtDownloadsDir;
		private System.Windows.Forms.Label lblDownloadsDir;

		/// <summary>
		/// Set only by the Cancel menu item. It tells the Closing handler to skip validating and
		/// applying the control values.
		/// </summary>
		private bool			_CloseWindowWithoutSaving = false;
		/// <summary>
		/// Set whenever a feed dialog or the Delete item changes the personal feed list. It makes a
		/// cancelled close still write both settings stores to disk.
		/// </summary>
		private bool			_SavingRequired = false;
		/// <summary>
		/// Feed ID captured when the feed context menu opens, and used by the Visit, Edit and
		/// Delete handlers. A value of 0 means no single feed was selected.
		/// </summary>
		private int				_SelectedIdFeed = 0;
		#region Constructor - Desctructor region

		/// <summary>
		/// The tab argument selects the page shown first. Its value is cast directly to a tab index
		/// by SelectTab.
		/// </summary>
		public PreferencesForm(PreferencesWindowTab tab)
		{
			Logic.AddDebugLog("Opening Preferences window", "Preferences", LogType.Info);
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// InitialUIAdditions must run before UpdateUISettings, because the language combo
			// needs its two items before SelectedIndex 0 or 1 can be set.
			UpdateUIText();
			InitialUIAdditions();
			UpdateUISettings();

			// The tab is selected after the settings are loaded, so the chosen page opens already
			// filled.
			SelectTab(tab);

			// The result stays Cancel unless the Closing handler sets it to OK after saving.
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are disposed only on an explicit Dispose. The base class is always
			// called, whichever path runs.
			if( disposing )
			{
				if(components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesForm));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.btnSave = new System.Windows.Forms.MenuItem();
			this.btnCancel = new System.Windows.Forms.MenuItem();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.lblNewsListMaxItems = new System.Windows.Forms.Label();
			this.txtNewsListMaxItems = new System.Windows.Forms.DomainUpDown();
			this.lblLanguage = new System.Windows.Forms.Label();
			this.cboLanguage = new System.Windows.Forms.ComboBox();
			this.chkAutoCheckUpdate = new System.Windows.Forms.CheckBox();
			this.chkShowSplash = new System.Windows.Forms.CheckBox();
			this.tabFeeds = new System.Windows.Forms.TabPage();
			this.txtFeedRefreshTimeInterval = new System.Windows.Forms.DomainUpDown();
			this.lblFeedRefreshTimeInterval = new System.Windows.Forms.Label();
			this.chkRefreshFeedsOnStartup = new System.Windows.Forms.CheckBox();
			this.btnFindFeeds = new System.Windows.Forms.Button();
			this.btnAddFeed = new System.Windows.Forms.Button();
			this.lvwFeeds = new System.Windows.Forms.ListView();
			this.colFeedTitle = new System.Windows.Forms.ColumnHeader();
			this.colFeedUrl = new System.Windows.Forms.ColumnHeader();
			this.mnuFeeds = new System.Windows.Forms.ContextMenu();
			this.mnuFeedsVisitSite = new System.Windows.Forms.MenuItem();
			this.mnuFeedsSep1 = new System.Windows.Forms.MenuItem();
			this.mnuFeedsEdit = new System.Windows.Forms.MenuItem();
			this.mnuFeedsDelete = new System.Windows.Forms.MenuItem();
			this.imageList = new System.Windows.Forms.ImageList();
			this.tabProxy = new System.Windows.Forms.TabPage();
			this.grpProxy = new System.Windows.Forms.Panel();
			this.txtProxyPassword = new System.Windows.Forms.TextBox();
			this.lblProxyPassword = new System.Windows.Forms.Label();
			this.txtProxyUser = new System.Windows.Forms.TextBox();
			this.lblProxyUser = new System.Windows.Forms.Label();
			this.txtProxyPort = new System.Windows.Forms.TextBox();
			this.lblProxyPort = new System.Windows.Forms.Label();
			this.txtProxyAddress = new System.Windows.Forms.TextBox();
			this.lblProxyAddress = new System.Windows.Forms.Label();
			this.chkUseProxy = new System.Windows.Forms.CheckBox();
			this.tabAbout = new System.Windows.Forms.TabPage();
			this.btnCheckUpdate = new System.Windows.Forms.Button();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lnkCopyright = new System.Windows.Forms.LinkLabel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.tabDownloads = new System.Windows.Forms.TabPage();
			this.txtDownloadsDir = new System.Windows.Forms.TextBox();
			this.lblDownloadsDir = new System.Windows.Forms.Label();
			this.tabControl.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.tabFeeds.SuspendLayout();
			this.tabProxy.SuspendLayout();
			this.grpProxy.SuspendLayout();
			this.tabAbout.SuspendLayout();
			this.tabDownloads.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.btnSave);
			this.mainMenu.MenuItems.Add(this.btnCancel);
			// 
			// btnSave
			// 
			this.btnSave.Text = "ok";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabGeneral);
			this.tabControl.Controls.Add(this.tabFeeds);
			this.tabControl.Controls.Add(this.tabDownloads);
			this.tabControl.Controls.Add(this.tabProxy);
			this.tabControl.Controls.Add(this.tabAbout);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(240, 268);
			this.tabControl.TabIndex = 0;
			// 
			// tabGeneral
			// 
			this.tabGeneral.Controls.Add(this.lblNewsListMaxItems);
			this.tabGeneral.Controls.Add(this.txtNewsListMaxItems);
			this.tabGeneral.Controls.Add(this.lblLanguage);
			this.tabGeneral.Controls.Add(this.cboLanguage);
			this.tabGeneral.Controls.Add(this.chkAutoCheckUpdate);
			this.tabGeneral.Controls.Add(this.chkShowSplash);
			this.tabGeneral.Location = new System.Drawing.Point(0, 0);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Size = new System.Drawing.Size(240, 245);
			this.tabGeneral.Text = "General";
			// 
			// lblNewsListMaxItems
			// 
			this.lblNewsListMaxItems.Location = new System.Drawing.Point(18, 119);
			this.lblNewsListMaxItems.Name = "lblNewsListMaxItems";
			this.lblNewsListMaxItems.Size = new System.Drawing.Size(215, 20);
			this.lblNewsListMaxItems.Text = "Max news in list:";
			// 
			// txtNewsListMaxItems
			// 
			this.txtNewsListMaxItems.Items.Add("500");
			this.txtNewsListMaxItems.Items.Add("450");
			this.txtNewsListMaxItems.Items.Add("400");
			this.txtNewsListMaxItems.Items.Add("350");
			this.txtNewsListMaxItems.Items.Add("300");
			this.txtNewsListMaxItems.Items.Add("250");
			this.txtNewsListMaxItems.Items.Add("200");
			this.txtNewsListMaxItems.Items.Add("150");
			this.txtNewsListMaxItems.Items.Add("100");
			this.txtNewsListMaxItems.Items.Add("50");
			this.txtNewsListMaxItems.Location = new System.Drawing.Point(18, 140);
			this.txtNewsListMaxItems.Name = "txtNewsListMaxItems";
			this.txtNewsListMaxItems.ReadOnly = true;
			this.txtNewsListMaxItems.Size = new System.Drawing.Size(100, 22);
			this.txtNewsListMaxItems.TabIndex = 4;
			// 
			// lblLanguage
			// 
			this.lblLanguage.Location = new System.Drawing.Point(18, 67);
			this.lblLanguage.Name = "lblLanguage";
			this.lblLanguage.Size = new System.Drawing.Size(100, 20);
			this.lblLanguage.Text = "Language:";
			// 
			// cboLanguage
			// 
			this.cboLanguage.Location = new System.Drawing.Point(18, 90);
			this.cboLanguage.Name = "cboLanguage";
			this.cboLanguage.Size = new System.Drawing.Size(100, 22);
			this.cboLanguage.TabIndex = 2;
			// 
			// chkAutoCheckUpdate
			// 
			this.chkAutoCheckUpdate.Location = new System.Drawing.Point(8, 33);
			this.chkAutoCheckUpdate.Name = "chkAutoCheckUpdate";
			this.chkAutoCheckUpdate.Size = new System.Drawing.Size(225, 21);
			this.chkAutoCheckUpdate.TabIndex = 1;
			this.chkAutoCheckUpdate.Text = "Regularly check for new version";
			// 
			// chkShowSplash
			// 
			this.chkShowSplash.Location = new System.Drawing.Point(8, 7);
			this.chkShowSplash.Name = "chkShowSplash";
			this.chkShowSplash.Size = new System.Drawing.Size(225, 20);
			this.chkShowSplash.TabIndex = 0;
			this.chkShowSplash.Text = "Enable splash screen";
			
			// 
			// tabFeeds
			// 
			this.tabFeeds.Controls.Add(this.txtFeedRefreshTimeInterval);
			this.tabFeeds.Controls.Add(this.lblFeedRefreshTimeInterval);
			this.tabFeeds.Controls.Add(this.chkRefreshFeedsOnStartup);
			this.tabFeeds.Controls.Add(this.btnFindFeeds);
			this.tabFeeds.Controls.Add(this.btnAddFeed);
			this.tabFeeds.Controls.Add(this.lvwFeeds);
			this.tabFeeds.Location = new System.Drawing.Point(0, 0);
			this.tabFeeds.Name = "tabFeeds";
			this.tabFeeds.Size = new System.Drawing.Size(240, 245);
			this.tabFeeds.Text = "Feeds";
			// 
			// txtFeedRefreshTimeInterval
			// 
			this.txtFeedRefreshTimeInterval.Items.Add("90");
			this.txtFeedRefreshTimeInterval.Items.Add("80");
			this.txtFeedRefreshTimeInterval.Items.Add("70");
			this.txtFeedRefreshTimeInterval.Items.Add("60");
			this.txtFeedRefreshTimeInterval.Items.Add("50");
			this.txtFeedRefreshTimeInterval.Items.Add("40");
			this.txtFeedRefreshTimeInterval.Items.Add("30");
			this.txtFeedRefreshTimeInterval.Items.Add("20");
			this.txtFeedRefreshTimeInterval.Items.Add("10");
			this.txtFeedRefreshTimeInterval.Location = new System.Drawing.Point(8, 50);
			this.txtFeedRefreshTimeInterval.Name = "txtFeedRefreshTimeInterval";
			this.txtFeedRefreshTimeInterval.ReadOnly = true;
			this.txtFeedRefreshTimeInterval.Size = new System.Drawing.Size(100, 22);
			this.txtFeedRefreshTimeInterval.TabIndex = 5;
			// 
			// lblFeedRefreshTimeInterval
			// 
			this.lblFeedRefreshTimeInterval.Location = new System.Drawing.Point(8, 31);
			this.lblFeedRefreshTimeInterval.Name = "lblFeedRefreshTimeInterval";
			this.lblFeedRefreshTimeInterval.Size = new System.Drawing.Size(225, 21);
			this.lblFeedRefreshTimeInterval.Text = "Feed refresh interval (in minutes):";
			//
			// chkRefreshFeedsOnStartup
			//
			this.chkRefreshFeedsOnStartup.Location = new System.Drawing.Point(8, 8);
			this.chkRefreshFeedsOnStartup.Name = "chkRefreshFeedsOnStartup";
			this.chkRefreshFeedsOnStartup.Size = new System.Drawing.Size(225, 20);
			this.chkRefreshFeedsOnStartup.TabIndex = 3;
			this.chkRefreshFeedsOnStartup.Text = "Refresh feeds on startup";
			//
			// btnFindFeeds
			// 
			this.btnFindFeeds.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFindFeeds.Location = new System.Drawing.Point(123, 220);
			this.btnFindFeeds.Name = "btnFindFeeds";
			this.btnFindFeeds.Size = new System.Drawing.Size(110, 22);
			this.btnFindFeeds.TabIndex = 2;
			this.btnFindFeeds.Text = "Find...";
			this.btnFindFeeds.Click += new System.EventHandler(this.btnFindFeeds_Click);
			// 
			// btnAddFeed
			// 
			this.btnAddFeed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnAddFeed.Location = new System.Drawing.Point(7, 220);
			this.btnAddFeed.Name = "btnAddFeed";
			this.btnAddFeed.Size = new System.Drawing.Size(110, 22);
			this.btnAddFeed.TabIndex = 1;
			this.btnAddFeed.Text = "Add...";
			this.btnAddFeed.Click += new System.EventHandler(this.btnAddFeed_Click);
			// 
			// lvwFeeds
			// 
			this.lvwFeeds.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvwFeeds.Columns.Add(this.colFeedTitle);
			this.lvwFeeds.Columns.Add(this.colFeedUrl);
			this.lvwFeeds.ContextMenu = this.mnuFeeds;
			this.lvwFeeds.Location = new System.Drawing.Point(7, 82);
			this.lvwFeeds.Name = "lvwFeeds";
			this.lvwFeeds.Size = new System.Drawing.Size(226, 132);
			this.lvwFeeds.SmallImageList = this.imageList;
			this.lvwFeeds.TabIndex = 0;
			this.lvwFeeds.View = System.Windows.Forms.View.Details;
			// 
			// colFeedTitle
			// 
			this.colFeedTitle.Text = "Feed";
			this.colFeedTitle.Width = 222;
			// 
			// colFeedUrl
			// 
			this.colFeedUrl.Text = "Url";
			this.colFeedUrl.Width = 200;
			// 
			// mnuFeeds
			// 
			this.mnuFeeds.MenuItems.Add(this.mnuFeedsVisitSite);
			this.mnuFeeds.MenuItems.Add(this.mnuFeedsSep1);
			this.mnuFeeds.MenuItems.Add(this.mnuFeedsEdit);
			this.mnuFeeds.MenuItems.Add(this.mnuFeedsDelete);
			this.mnuFeeds.Popup += new System.EventHandler(this.mnuFeeds_Popup);
			// 
			// mnuFeedsVisitSite
			// 
			this.mnuFeedsVisitSite.Text = "Visit site";
			this.mnuFeedsVisitSite.Click += new System.EventHandler(this.mnuFeedsVisitSite_Click);
			// 
			// mnuFeedsSep1
			// 
			this.mnuFeedsSep1.Text = "-";
			// 
			// mnuFeedsEdit
			// 
			this.mnuFeedsEdit.Text = "Edit feed...";
			this.mnuFeedsEdit.Click += new System.EventHandler(this.mnuFeedsEdit_Click);
			// 
			// mnuFeedsDelete
			// 
			this.mnuFeedsDelete.Text = "Delete feed";
			this.mnuFeedsDelete.Click += new System.EventHandler(this.mnuFeedsDelete_Click);
			// 
			// imageList
			// 
			this.imageList.Images.Clear();
			this.imageList.Images.Add((System.Drawing.Icon)(resources.GetObject("resource")));
			this.imageList.Images.Add((System.Drawing.Icon)(resources.GetObject("resource1")));
			// 
			// tabProxy
			// 
			this.tabProxy.Controls.Add(this.grpProxy);
			this.tabProxy.Controls.Add(this.chkUseProxy);
			this.tabProxy.Location = new System.Drawing.Point(0, 0);
			this.tabProxy.Name = "tabProxy";
			this.tabProxy.Size = new System.Drawing.Size(240, 245);
			this.tabProxy.Text = "Proxy";
			// 
			// grpProxy
			// 
			this.grpProxy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpProxy.Controls.Add(this.txtProxyPassword);
			this.grpProxy.Controls.Add(this.lblProxyPassword);
			this.grpProxy.Controls.Add(this.txtProxyUser);
			this.grpProxy.Controls.Add(this.lblProxyUser);
			this.grpProxy.Controls.Add(this.txtProxyPort);
			this.grpProxy.Controls.Add(this.lblProxyPort);
			this.grpProxy.Controls.Add(this.txtProxyAddress);
			this.grpProxy.Controls.Add(this.lblProxyAddress);
			this.grpProxy.Location = new System.Drawing.Point(7, 33);
			this.grpProxy.Name = "grpProxy";
			this.grpProxy.Size = new System.Drawing.Size(226, 117);
			// 
			// txtProxyPassword
			// 
			this.txtProxyPassword.Location = new System.Drawing.Point(88, 84);
			this.txtProxyPassword.MaxLength = 200;
			this.txtProxyPassword.Name = "txtProxyPassword";
			this.txtProxyPassword.PasswordChar = '*';
			this.txtProxyPassword.Size = new System.Drawing.Size(66, 21);
			this.txtProxyPassword.TabIndex = 7;
			this.txtProxyPassword.LostFocus += new System.EventHandler(this.txtProxyPassword_LostFocus);
			this.txtProxyPassword.GotFocus += new System.EventHandler(this.txtProxyPassword_GotFocus);
			// 
			// lblProxyPassword
			// 
			this.lblProxyPassword.Location = new System.Drawing.Point(3, 85);
			this.lblProxyPassword.Name = "lblProxyPassword";
			this.lblProxyPassword.Size = new System.Drawing.Size(85, 20);
			this.lblProxyPassword.Text = "Password:";
			// 
			// txtProxyUser
			// 
			this.txtProxyUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtProxyUser.Location = new System.Drawing.Point(88, 57);
			this.txtProxyUser.MaxLength = 200;
			this.txtProxyUser.Name = "txtProxyUser";
			this.txtProxyUser.Size = new System.Drawing.Size(135, 21);
			this.txtProxyUser.TabIndex = 5;
			this.txtProxyUser.LostFocus += new System.EventHandler(this.txtProxyUser_LostFocus);
			this.txtProxyUser.GotFocus += new System.EventHandler(this.txtProxyUser_GotFocus);
			// 
			// lblProxyUser
			// 
			this.lblProxyUser.Location = new System.Drawing.Point(3, 58);
			this.lblProxyUser.Name = "lblProxyUser";
			this.lblProxyUser.Size = new System.Drawing.Size(85, 20);
			this.lblProxyUser.Text = "User:";
			// 
			// txtProxyPort
			// 
			this.txtProxyPort.Location = new System.Drawing.Point(88, 29);
			this.txtProxyPort.MaxLength = 10;
			this.txtProxyPort.Name = "txtProxyPort";
			this.txtProxyPort.Size = new System.Drawing.Size(45, 21);
			this.txtProxyPort.TabIndex = 3;
			this.txtProxyPort.LostFocus += new System.EventHandler(this.txtProxyPort_LostFocus);
			this.txtProxyPort.GotFocus += new System.EventHandler(this.txtProxyPort_GotFocus);
			// 
			// lblProxyPort
			// 
			this.lblProxyPort.Location = new System.Drawing.Point(3, 30);
			this.lblProxyPort.Name = "lblProxyPort";
			this.lblProxyPort.Size = new System.Drawing.Size(85, 20);
			this.lblProxyPort.Text = "Port:";
			// 
			// txtProxyAddress
			// 
			this.txtProxyAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtProxyAddress.Location = new System.Drawing.Point(88, 3);
			this.txtProxyAddress.MaxLength = 200;
			this.txtProxyAddress.Name = "txtProxyAddress";
			this.txtProxyAddress.Size = new System.Drawing.Size(135, 21);
			this.txtProxyAddress.TabIndex = 1;
			this.txtProxyAddress.LostFocus += new System.EventHandler(this.txtProxyAddress_LostFocus);
			this.txtProxyAddress.GotFocus += new System.EventHandler(this.txtProxyAddress_GotFocus);
			// 
			// lblProxyAddress
			// 
			this.lblProxyAddress.Location = new System.Drawing.Point(3, 4);
			this.lblProxyAddress.Name = "lblProxyAddress";
			this.lblProxyAddress.Size = new System.Drawing.Size(85, 20);
			this.lblProxyAddress.Text = "Address:";
			// 
			// chkUseProxy
			// 
			this.chkUseProxy.Location = new System.Drawing.Point(7, 7);
			this.chkUseProxy.Name = "chkUseProxy";
			this.chkUseProxy.Size = new System.Drawing.Size(226, 20);
			this.chkUseProxy.TabIndex = 0;
			this.chkUseProxy.Text = "Use a proxy server";
			this.chkUseProxy.CheckStateChanged += new System.EventHandler(this.chkUseProxy_CheckStateChanged);
			// 
			// tabAbout
			// 
			this.tabAbout.Controls.Add(this.btnCheckUpdate);
			this.tabAbout.Controls.Add(this.lblVersion);
			this.tabAbout.Controls.Add(this.lnkCopyright);
			this.tabAbout.Controls.Add(this.pictureBox1);
			this.tabAbout.Location = new System.Drawing.Point(0, 0);
			this.tabAbout.Name = "tabAbout";
			this.tabAbout.Size = new System.Drawing.Size(240, 245);
			this.tabAbout.Text = "About";
			// 
			// btnCheckUpdate
			// 
			this.btnCheckUpdate.Location = new System.Drawing.Point(73, 173);
			this.btnCheckUpdate.Name = "btnCheckUpdate";
			this.btnCheckUpdate.Size = new System.Drawing.Size(159, 22);
			this.btnCheckUpdate.TabIndex = 3;
			this.btnCheckUpdate.Text = "Check for update";
			this.btnCheckUpdate.Click += new System.EventHandler(this.btnCheckUpdate_Click);
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(8, 205);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(225, 20);
			this.lblVersion.Text = "Software version:";
			// 
			// lnkCopyright
			// 
			this.lnkCopyright.Location = new System.Drawing.Point(8, 225);
			this.lnkCopyright.Name = "lnkCopyright";
			this.lnkCopyright.Size = new System.Drawing.Size(225, 20);
			this.lnkCopyright.TabIndex = 1;
			this.lnkCopyright.Text = "©2006 BeldeRia Technologies Inc.";
			this.lnkCopyright.Click += new System.EventHandler(this.lnkCopyright_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(7, 7);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(226, 158);
			// 
			// openFileDialog
			// 
			this.openFileDialog.FileName = "openFileDialog";

			// 
			// tabDownloads
			// 
			this.tabDownloads.Controls.Add(this.lblDownloadsDir);
			this.tabDownloads.Controls.Add(this.txtDownloadsDir);
			this.tabDownloads.Location = new System.Drawing.Point(0, 0);
			this.tabDownloads.Name = "tabDownloads";
			this.tabDownloads.Size = new System.Drawing.Size(240, 245);
			this.tabDownloads.Text = "Downloads";
			// 
			// txtDownloadsDir
			// 
			this.txtDownloadsDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtDownloadsDir.Location = new System.Drawing.Point(7, 39);
			this.txtDownloadsDir.MaxLength = 256;
			this.txtDownloadsDir.Name = "txtDownloadsDir";
			this.txtDownloadsDir.Size = new System.Drawing.Size(226, 21);
			this.txtDownloadsDir.TabIndex = 0;
			this.txtDownloadsDir.LostFocus += new System.EventHandler(this.txtDownloadsDir_LostFocus);
			this.txtDownloadsDir.GotFocus += new System.EventHandler(this.txtDownloadsDir_GotFocus);
			// 
			// lblDownloadsDir
			// 
			this.lblDownloadsDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDownloadsDir.Location = new System.Drawing.Point(8, 4);
			this.lblDownloadsDir.Name = "lblDownloadsDir";
			this.lblDownloadsDir.Size = new System.Drawing.Size(225, 32);
			this.lblDownloadsDir.Text = "Download directory:";
			// 
			// PreferencesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.tabControl);
			this.Menu = this.mainMenu;
			this.Name = "PreferencesForm";
			this.Text = "Preferences";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PreferencesForm_Closing);
			this.tabControl.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.tabFeeds.ResumeLayout(false);
			this.tabProxy.ResumeLayout(false);
			this.grpProxy.ResumeLayout(false);
			this.tabAbout.ResumeLayout(false);
			this.tabDownloads.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region UI & UI Events Logic (Private methods)
		/// <summary>
		/// Replaces each designer caption with the localized string that UILogic.Text returns for
		/// its key. The version label is set separately in InitialUIAdditions, because it adds the
		/// version number to its localized prefix.
		/// </summary>
		private void UpdateUIText()
		{
			this.Text  = UILogic.Text.Show("prefTitle");
			this.btnSave.Text = UILogic.Text.Show("genOK");
			this.btnCancel.Text = UILogic.Text.Show("genCancel");
			this.tabGeneral.Text = UILogic.Text.Show("prefTabGeneral");
				this.chkShowSplash.Text = UILogic.Text.Show("prefShowSplash");
				this.chkAutoCheckUpdate.Text = UILogic.Text.Show("prefAutoCheckUpdate");
				this.lblLanguage.Text = UILogic.Text.Show("prefLanguage");
				this.lblNewsListMaxItems.Text = UILogic.Text.Show("prefNewsListMaxItems");
			this.tabFeeds.Text = UILogic.Text.Show("prefTabFeeds");
				this.chkRefreshFeedsOnStartup.Text = UILogic.Text.Show("prefRefreshFeedsOnStartup");
				this.colFeedTitle.Text = UILogic.Text.Show("prefColFeedTitle");
				this.colFeedUrl.Text = UILogic.Text.Show("prefColFeedUrl");
				this.btnAddFeed.Text = UILogic.Text.Show("prefAddFeed");
				this.btnFindFeeds.Text = UILogic.Text.Show("prefFindFeeds");
				this.lblFeedRefreshTimeInterval.Text = UILogic.Text.Show("prefFeedRefreshTimeInterval");
			this.tabDownloads.Text = UILogic.Text.Show("prefTabDownloads");
				this.lblDownloadsDir.Text = UILogic.Text.Show("prefDownloadsDir");
				this.mnuFeedsEdit.Text = UILogic.Text.Show("prefMnuFeedsEdit");
				this.mnuFeedsDelete.Text = UILogic.Text.Show("prefMnuFeedsDelete");
				this.mnuFeedsVisitSite.Text = UILogic.Text.Show("prefMnuFeedsVisitSite");
			this.tabProxy.Text = UILogic.Text.Show("prefTabProxy");
				this.chkUseProxy.Text = UILogic.Text.Show("prefUseProxy");
				this.lblProxyAddress.Text = UILogic.Text.Show("prefProxyAddress");
				this.lblProxyPort.Text = UILogic.Text.Show("prefProxyPort");
				this.lblProxyUser.Text = UILogic.Text.Show("prefProxyUser");
				this.lblProxyPassword.Text = UILogic.Text.Show("prefProxyPassword");
			this.tabAbout.Text = UILogic.Text.Show("prefTabAbout");
				this.btnCheckUpdate.Text = UILogic.Text.Show("prefCheckUpdate");
			Logic.AddDebugLog("Updated UI text using language '" + UILogic.Settings.Language + "'", "Preferences", LogType.Info);
		}

		/// <summary>
		/// The order of the two language items fixes the index mapping that UpdateUISettings and
		/// UpdateSettingsInMemory rely on, with 0 for English and 1 for French. A new language
		/// needs a matching branch in both methods.
		/// </summary>
		private void InitialUIAdditions()
		{
			this.cboLanguage.Items.Add("English");
			this.cboLanguage.Items.Add("Français");
			// The label joins the localized prefix and Logic.Settings.APP_VERSION with a single
			// space.
			this.lblVersion.Text = UILogic.Text.Show("prefSoftwareVersion") + " " + Logic.Settings.APP_VERSION;
			
			Logic.AddDebugLog("Completed initial additionnal UI elements", "Preferences", LogType.Info);
		}

		/// <summary>
		/// Public and callable again later. It copies the current in-memory settings into every
		/// control and rebuilds the feed list, so unsaved control edits are overwritten.
		/// </summary>
		public void UpdateUISettings()
		{
			// Any language other than French is shown as English.
			if(UILogic.Settings.Language == AppLanguage.French)
			{
				this.cboLanguage.SelectedIndex = 1;
			}
			else
			{
				this.cboLanguage.SelectedIndex = 0;
			}
			this.chkShowSplash.Checked = UILogic.Settings.ShowSplashOnStartup;
			this.chkRefreshFeedsOnStartup.Checked = UILogic.Settings.RefreshFeedsOnStartup;
			
			// The index is found by matching the item text with the setting's string form. For
			// example, an interval of 30 matches "30", the seventh item of 90..10, giving index 6.
			int itemIndex = 0;
			foreach (string txt in this.txtFeedRefreshTimeInterval.Items)
			{
				if(txt == UILogic.Settings.FeedRefreshTimeInterval.ToString())
				{
					break;
				}
				itemIndex ++;
			}
			this.txtFeedRefreshTimeInterval.SelectedIndex = itemIndex;

			// The same lookup applies to the list size. A maximum of 100 gives index 8 among 500
			// down to 50.
			itemIndex = 0;
			foreach (string txt in this.txtNewsListMaxItems.Items)
			{
				if(txt == Logic.Settings.NewsListMaxItems.ToString())
				{
					break;
				}
				itemIndex ++;
			}
			this.txtNewsListMaxItems.SelectedIndex = itemIndex;
			
			this.chkAutoCheckUpdate.Checked = UILogic.Settings.AutoCheckUpdate;

			// Setting Checked to the value it already holds raises no CheckStateChanged event. The
			// panel's Enabled state is therefore assigned directly on the next line, rather than
			// left to the handler.
			this.chkUseProxy.Checked = Logic.Settings.UseProxy;
			this.grpProxy.Enabled = Logic.Settings.UseProxy;
			this.txtProxyAddress.Text = Logic.Settings.ProxyAddress;
			this.txtProxyPort.Text = Logic.Settings.ProxyPort;
			this.txtProxyUser.Text = Logic.Settings.ProxyUser;
			this.txtProxyPassword.Text = Logic.Settings.ProxyPassword;

			// The folder path is shown as stored. It is checked for existence only when the form
			// closes with a save.
			this.txtDownloadsDir.Text = Logic.Settings.DownloadsDir;

			UpdateUIFeedList();			

			Logic.AddDebugLog("Updated UI elements from settings", "Preferences", LogType.Info);
		}

		/// <summary>
		/// Clears the list view and rebuilds it from the personal feed list each time, so a row
		/// always matches the feed list as it stands after any add, edit or delete. Each row shows
		/// the title, with the URL as a subitem in the second column.
		/// </summary>
		private void UpdateUIFeedList()
		{
			ListViewItem lvwItem;
			Feed feed = null;
			this.lvwFeeds.Items.Clear();
			for (int i = 0; i < Logic.GetFeedList(NewsListView.PersonalList).Count; i ++)
			{
				feed = Logic.GetFeedList(NewsListView.PersonalList)[i];
				lvwItem = new ListViewItem();
				lvwItem.Text = feed.Title;
				// The Tag holds the feed ID, which mnuFeeds_Popup casts back to int.
				lvwItem.Tag = feed.ID;
				lvwItem.SubItems.Add(feed.Url);
				if(feed.LastErrorCode != ParserErrorCode.NoError)
				{
					// Image 1 is the second icon in imageList, used for feeds whose last parse
					// reported an error. Image 0 is used otherwise.
					lvwItem.ImageIndex = 1;
				}
				else
				{
					lvwItem.ImageIndex = 0;
				}
				this.lvwFeeds.Items.Add(lvwItem);
			}
		}

		#endregion

		#region Controls Logic (Private methods)
		private void SelectTab(PreferencesWindowTab tab)
		{
			// This relies on the enum values following the tab order added in InitializeComponent:
			// General 0, Feeds 1, Downloads 2, Proxy 3, About 4.
			this.tabControl.SelectedIndex = (int)tab;
		}
		#endregion

		#region Private Logic (Private methods)
		/// <summary>
		/// Copies every control value into UILogic.Settings and Logic.Settings without writing to
		/// disk. ApplySettings calls it only after the downloads folder has passed its check, and
		/// then saves both stores.
		/// </summary>
		public void UpdateSettingsInMemory()
		{
			// Index 0 is English and index 1 is French, matching the order in InitialUIAdditions.
			// Any other index leaves the language unchanged.
			if(this.cboLanguage.SelectedIndex == 0)
			{
				UILogic.SetCurrentLanguage(AppLanguage.English);
			}
			else if(this.cboLanguage.SelectedIndex == 1)
			{
				UILogic.SetCurrentLanguage(AppLanguage.French);
			}
			// The same UILogic.Settings object is read by UpdateUISettings, so these assignments
			// are what a later reload would show.
			UILogic.Settings.ShowSplashOnStartup = this.chkShowSplash.Checked;
			UILogic.Settings.RefreshFeedsOnStartup = this.chkRefreshFeedsOnStartup.Checked;
			// Both lists are read-only and hold only digit strings, so the text comes from one of
			// those items.
			UILogic.Settings.FeedRefreshTimeInterval = Int32.Parse(this.txtFeedRefreshTimeInterval.Text);
			Logic.Settings.NewsListMaxItems = Int32.Parse(this.txtNewsListMaxItems.Text);
			UILogic.Settings.AutoCheckUpdate = this.chkAutoCheckUpdate.Checked;

			// The proxy fields are copied whether or not the proxy is enabled, so the address,
			// port and credentials survive while the proxy is switched off.
			Logic.Settings.UseProxy = this.chkUseProxy.Checked;
			Logic.Settings.ProxyAddress = txtProxyAddress.Text;
			Logic.Settings.ProxyPort = txtProxyPort.Text;
			Logic.Settings.ProxyUser = txtProxyUser.Text;
			Logic.Settings.ProxyPassword = txtProxyPassword.Text;

			// The stored path goes through Helper.VerifyDirPath, while the existence check in
			// ApplySettings used Helper.VerifyDirPathNoTrailing on the same text.
			Logic.Settings.DownloadsDir = Helper.VerifyDirPath(this.txtDownloadsDir.Text);
			
			Logic.AddDebugLog("Updated application settings", "Preferences", LogType.Info);
		}

		/// <summary>
		/// Returns true once the values have been copied, the news list trimmed and both stores
		/// saved. It returns false, with no setting changed, when the folder does not exist, and
		/// the Closing handler then keeps the form open.
		/// </summary>
		private bool ApplySettings()
		{
			// The folder is checked before anything is copied into memory, so a rejected folder
			// leaves every setting unchanged.
			if(!System.IO.Directory.Exists(Helper.VerifyDirPathNoTrailing(this.txtDownloadsDir.Text)))
			{
				// The Downloads tab comes first, so the error is shown beside the field at fault.
				this.tabControl.SelectedIndex = (int)PreferencesWindowTab.Downloads;
				System.Windows.Forms.MessageBox.Show(UILogic.Text.Show("prefErrorDownloadsDir"), UILogic.Text.Show("genError"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				this.txtDownloadsDir.Focus();
				this.txtDownloadsDir.SelectAll();
				return false;
			}
			else
			{
				UpdateSettingsInMemory();

				// This runs after UpdateSettingsInMemory so that the list is checked against the
				// newly chosen maximum.
				Logic.VerifyNewsListLength(NewsListView.PersonalList, Logic.Settings.NewsListMaxItems);

				// The UI settings are saved first and the logic settings second. Both saves also
				// run on the cancel path when feed changes need keeping.
				UILogic.SaveSettingsToDisk();
				Logic.SaveSettingsToDisk();
				return true;
			}
		}

		/// <summary>
		/// A new WebServicesLogic is created for each click. The completion handler is attached
		/// before CheckUpdate is called, so a result raised during the call is not missed.
		/// </summary>
		private void CheckUpdate()
		{
			// The button stays disabled until CheckUpdateCompleted re-enables it, so only one
			// request is in flight from this form.
			this.btnCheckUpdate.Enabled = false;

			WebServicesLogic ws = new WebServicesLogic();
			ws.CheckUpdateCompleted += new CheckUpdateEventHandler(this.CheckUpdateCompleted);
			ws.CheckUpdate(Logic.Settings.PRODUCT_TAG, Logic.Settings.APP_VERSION);
		}

		/// <summary>
		/// Has three outcomes: an error message when the call or the service failed, a notice that
		/// a newer version exists, or a note that the installed version is current.
		/// </summary>
		private void CheckUpdateCompleted(bool callSuccess, ResponseCheckUpdate response)
		{
			// The completion may be raised off the UI thread. It is re-entered through Invoke
			// before any control is touched.
			if (this.InvokeRequired)
			{
				this.Invoke(new CheckUpdateCompletedDelegate(CheckUpdateCompleted), new object[] { callSuccess, response });
				return;
			}

			// The button is re-enabled before the outcome is examined, so every result, failure
			// included, allows another check.
			this.btnCheckUpdate.Enabled = true;
			
			// The response is read only when the call succeeded, because of the short-circuit.
			if(!callSuccess || response.ErrorCode != WebServiceErrorCode.NoError)
			{
				System.Windows.Forms.MessageBox.Show(UILogic.Text.Show("genWebServiceCallError"), UILogic.Text.Show("genError"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				Logic.AddDebugLog("Error while trying to check for new version updates", "Preferences", LogType.Error);
				return;
			}
			else
			{
				if(response.NewerVersionAvailable)
				{
					Logic.AddDebugLog("Newer version of application is available for download.", "Preferences", LogType.Info);
					System.Windows.Forms.MessageBox.Show(UILogic.Text.Show("prefUpdateNewVersion"), UILogic.Text.Show("prefUpdateTitle"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				}
				else
				{
					// Only the up-to-date message uses the default buttons and icon. The other two
					// messages show an exclamation icon.
					System.Windows.Forms.MessageBox.Show(UILogic.Text.Show("prefUpdateMostRecent"), UILogic.Text.Show("prefUpdateTitle"));
				}
			}
		}

		#endregion

		#region UI Events (Private methods)

		#region Form Events

		/// <summary>
		/// Every close path runs through here, including the OK menu item. Unless Cancel was
		/// pressed, the form values are validated and applied, and a failed check cancels the close
		/// so the user can correct the folder.
		/// </summary>
		private void PreferencesForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The flag is false for OK and for any close the user did not start with Cancel, so
			// those closes also try to save.
			if(!_CloseWindowWithoutSaving)
			{
				if(ApplySettings())
				{
					// Reporting OK tells the caller that the settings may have changed and that
					// any dependent display should be refreshed.
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					// Cancelling the event keeps the form open on the Downloads tab, where
					// ApplySettings has already focused the folder field. The return skips the
					// closing log entry, because the form has not closed.
					e.Cancel = true;
					return;
				}
			}
			else
			{
				// On Cancel, the control values are not copied into the settings. Only the feed
				// changes, already made by the feed dialogs, are written to disk, and the result
				// is then reported as OK.
				if(_SavingRequired)
				{
					UILogic.SaveSettingsToDisk();
					Logic.SaveSettingsToDisk();
					this.DialogResult = DialogResult.OK;
				}
			}

			Logic.AddDebugLog("Form closed", "Preferences", LogType.Info);
		}

		#endregion

		#region Menu Events

		/// <summary>
		/// Only closes the form. Validation and saving happen in the Closing handler, which sees
		/// _CloseWindowWithoutSaving still false.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			Logic.AddDebugLog("'Save' button clicked", "Preferences", LogType.Info);
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Logic.AddDebugLog("'Close' button clicked", "Preferences", LogType.Info);
			// This flag makes the Closing handler skip validation and applying the form values.
			_CloseWindowWithoutSaving = true;
			this.Close();
		}

		#endregion

		/// <summary>
		/// Opens the product site through Logic.OpenUrlInBrowser. Nothing on the form changes.
		/// </summary>
		private void lnkCopyright_Click(object sender, System.EventArgs e)
		{
			Logic.OpenUrlInBrowser("http://www.product-site.example");
		}

		#region Update page events
		private void btnCheckUpdate_Click(object sender, System.EventArgs e)
		{
			CheckUpdate();
		}
		#endregion

		#region Feed page events
		/// <summary>
		/// Only an OK result from the search dialog marks the feed list as changed and refreshes
		/// the view. Any other result leaves both untouched.
		/// </summary>
		private void btnFindFeeds_Click(object sender, System.EventArgs e)
		{
			FindFeedsForm ffForm = new FindFeedsForm();
			if(ffForm.ShowDialog() == DialogResult.OK)
			{
				// The feed dialog has already changed the feed list, so this change must be saved
				// even if the form is later cancelled.
				_SavingRequired = true;
				UpdateUIFeedList();
			}
		}

		private void btnAddFeed_Click(object sender, System.EventArgs e)
		{
			// The constructor without an ID opens the feed dialog for a new feed, while the Edit
			// item passes an existing feed ID.
			FeedForm feedForm = new FeedForm();
			if(feedForm.ShowDialog() == DialogResult.OK)
			{
				_SavingRequired = true;
				UpdateUIFeedList();
			}
		}
		
		private void mnuFeeds_Popup(object sender, System.EventArgs e)
		{
			try
			{
				// The feed ID is captured when the menu opens, because the Visit, Edit and Delete
				// handlers act on _SelectedIdFeed rather than the current selection.
				if(this.lvwFeeds.SelectedIndices.Count == 1)
				{
					// The Tag holds the int that UpdateUIFeedList stored as feed.ID, so the
					// unboxing cast matches the stored type.
					_SelectedIdFeed = (int)this.lvwFeeds.Items[this.lvwFeeds.SelectedIndices[0]].Tag;
				}
				else 
				{
					_SelectedIdFeed = 0;
				}

				// An ID of 0 stands for "no single feed selected", so the items that act on a feed
				// are disabled.
				if(_SelectedIdFeed == 0)
				{
					this.mnuFeedsVisitSite.Enabled = false;
					// The separator is disabled together with the items, so with no single feed
					// selected the whole menu appears inactive.
					this.mnuFeedsSep1.Enabled = false;
					this.mnuFeedsEdit.Enabled = false;
					this.mnuFeedsDelete.Enabled = false;
				}
				else
				{
					this.mnuFeedsVisitSite.Enabled = true;
					this.mnuFeedsSep1.Enabled = true;
					this.mnuFeedsEdit.Enabled = true;
					this.mnuFeedsDelete.Enabled = true;
				}
			}
			catch (Exception ex)
			{
				Logic.AddDebugLog("Error while event popup in feed list: " + ex.Message, "Preferences", LogType.Error);
			}
		}

		private void mnuFeedsVisitSite_Click(object sender, System.EventArgs e)
		{
			// The feed is looked up by the ID captured at popup time in the personal list, and its
			// site is opened by Logic.
			Logic.OpenSiteInBrowser(Logic.GetFeed(_SelectedIdFeed, NewsListView.PersonalList));
		}

		private void mnuFeedsEdit_Click(object sender, System.EventArgs e)
		{
			// Opens the feed dialog on the captured feed ID. On OK the list is reloaded, so an
			// edited title or URL shows at once.
			FeedForm feedForm = new FeedForm(_SelectedIdFeed);
			if(feedForm.ShowDialog() == DialogResult.OK)
			{
				_SavingRequired = true;
				UpdateUIFeedList();
			}
		}

		private void mnuFeedsDelete_Click(object sender, System.EventArgs e)
		{
			// The "<FEED>" placeholder in the localized text is replaced with the feed title.
			string msgText = UILogic.Text.Show("prefDeleteFeedDesc").Replace("<FEED>", Logic.GetFeed(_SelectedIdFeed, NewsListView.PersonalList).Title);
			// Button2 makes No the default answer, so the delete needs an explicit Yes.
			DialogResult resultBox = System.Windows.Forms.MessageBox.Show(msgText, UILogic.Text.Show("prefDeleteFeedTitle"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2);
			// Only an explicit No stops here. Yes continues to the delete.
			if(resultBox == DialogResult.No)
			{
				return;
			}
			// The feed is removed from the personal list at once, before the form closes.
			// _SavingRequired is therefore set, so even a cancelled close writes the change to
			// disk.
			Logic.DeleteFeed(_SelectedIdFeed, NewsListView.PersonalList);
			_SavingRequired = true;
			UpdateUIFeedList();
		}


		#endregion

		#region Proxy page events
		private void txtProxyAddress_GotFocus(object sender, System.EventArgs e)
		{
			// The soft input panel is shown only while one of the text boxes has focus and is
			// hidden again on LostFocus.
			this.inputPanel.Enabled = true;
		}

		/// <summary>
		/// Disabling the panel when focus leaves gives it back the screen space while the user
		/// moves between controls.
		/// </summary>
		private void txtProxyAddress_LostFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = false;
		}

		/// <summary>
		/// The port is kept as text. It is copied to Logic.Settings.ProxyPort unparsed, so the form
		/// does not check it as a number.
		/// </summary>
		private void txtProxyPort_GotFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = true;
		}

		private void txtProxyPort_LostFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = false;
		}

		private void txtProxyUser_GotFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = true;
		}

		/// <summary>
		/// Each proxy text box repeats the same enable and disable pair, so the panel is up only
		/// while a box has focus.
		/// </summary>
		private void txtProxyUser_LostFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = false;
		}

		private void txtProxyPassword_GotFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = true;
		}

		private void txtProxyPassword_LostFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = false;
		}

		private void chkUseProxy_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Disabling the group keeps the entered values, and they are still saved when the
			// proxy is off.
			grpProxy.Enabled = chkUseProxy.Checked;
		}

		#endregion

		#region Downloads events

		/// <summary>
		/// The downloads folder box follows the same input panel pattern as the proxy boxes.
		/// </summary>
		private void txtDownloadsDir_GotFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = true;
		}

		/// <summary>
		/// The panel is hidden before the folder check in ApplySettings can move focus back to this
		/// box.
		/// </summary>
		private void txtDownloadsDir_LostFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = false;
		}

		#endregion

		#endregion

		#region Delegate
		/// <summary>
		/// Matches the CheckUpdateCompleted signature so the completion can be marshalled through
		/// Invoke.
		/// </summary>
		private delegate void CheckUpdateCompletedDelegate(bool callSuccess, ResponseCheckUpdate response);
		#endregion
	}
}
