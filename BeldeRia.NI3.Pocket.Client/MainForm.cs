/*
 * Runs the main Windows CE window of a feed reader. It loads settings, wires a static feed parser
 * manager and a static download manager to this form, and shows news, news details and downloads
 * on three tabs. The constructor hooks manager events before InitializeComponent, fills both
 * lists, then may start a feed refresh, an update check and the queued downloads. Manager and web
 * service callbacks can arrive off the UI thread, so each one re-enters itself through Invoke
 * before touching controls. The static _SelectedIdNews and _SelectedIdDownload fields hold the int
 * ID stored in a row's Tag, and 0 means no selection.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using BeldeRia.NI3.Pocket.Objects;

namespace BeldeRia.NI3.Pocket.Client
{
	/// <summary>
	/// Main application form
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Private Members
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem mnuActions;
		private System.Windows.Forms.MenuItem mnuAllNewsToOld;
		private System.Windows.Forms.MenuItem mnuRemoveAllNews;
		private System.Windows.Forms.MenuItem mnuTools;
		private System.Windows.Forms.MenuItem mnuAddFeed;
		private System.Windows.Forms.MenuItem mnuFindFeeds;
		private System.Windows.Forms.MenuItem mnuToolsSeparator1;
		private System.Windows.Forms.MenuItem mnuPreferences;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ImageList imageListToolbar;
		private System.Windows.Forms.ToolBarButton tbrRefreshNews;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabNewsList;
		private System.Windows.Forms.TabPage tabNewsDetails;
		private System.Windows.Forms.ListView lvwNewsList;
		private System.Windows.Forms.ColumnHeader colTitle;
		private System.Windows.Forms.ColumnHeader colSource;
		private System.Windows.Forms.ColumnHeader colDate;
		private System.Windows.Forms.Label lblNewsTitle;
		private System.Windows.Forms.Label lblNewsDate;
		private System.Windows.Forms.Button btnReadNews;
		private System.Windows.Forms.WebBrowser webBrowser;
		private Notification notification;
		private System.Windows.Forms.Timer tmrCheckUpdate;
		/// <summary>
		/// Static, so it is shared by every MainForm instance; the constructor adds this form's
		/// handlers to it each time a form is built.
		/// </summary>
		private static ParserManager _ParserManager = new ParserManager();
		private static DownloaderManager _DownloaderManager = new DownloaderManager();
		private System.Windows.Forms.ContextMenu mnuListNews;
		private System.Windows.Forms.MenuItem mnuListNewsRead;
		private System.Windows.Forms.MenuItem mnuListNewsDelete;
		private System.Windows.Forms.Label lblSource;
		private System.Windows.Forms.Label lblDate;
		private System.Windows.Forms.LinkLabel lblNewsSource;
		private System.Windows.Forms.Timer tmrRefreshNews;
		private System.Windows.Forms.ToolBarButton tbrRefreshErrors;
		/// <summary>
		/// Becomes true once the new-version notification has been shown; CheckUpdate then returns
		/// at once, so later timer ticks stop calling the web service for the rest of the process.
		/// </summary>
		private static bool _NotificationNewVersionShowed = false;
		/// <summary>
		/// ID taken from the Tag of the single selected news row; lvwNewsList_SelectedIndexChanged
		/// sets it to 0 when zero or several rows are selected, and every action checks for a value
		/// above 0.
		/// </summary>
		private static int _SelectedIdNews = 0;
		/// <summary>
		/// Same rule as _SelectedIdNews, but for the downloads list; it is read by the download
		/// context menu and its actions.
		/// </summary>
		private static int _SelectedIdDownload = 0;
		private System.Windows.Forms.ImageList imageListNews;
		/// <summary>
		/// Read by UpdateUINewsList on each rebuild; only ShowUnread hides anything, and the
		/// toolbar toggle switches between it and NoFilter.
		/// </summary>
		private static NewsFilterType _CurrentNewsFilterType = NewsFilterType.NoFilter;
		private System.Windows.Forms.ToolBarButton tbrFilterShowUnread;
		private System.Windows.Forms.MenuItem mnuListNewsDownload;
		private System.Windows.Forms.ToolBarButton tbrPauseDownloads;
		private System.Windows.Forms.TabPage tabDownloads;
		private System.Windows.Forms.ListView lvwDownloadList;
		private System.Windows.Forms.ColumnHeader colDownloadFile;
		private System.Windows.Forms.ColumnHeader colDownloadSize;
		private System.Windows.Forms.ColumnHeader colDownloadStatus;
		private System.Windows.Forms.ColumnHeader colDownloadDate;
		private System.Windows.Forms.ContextMenu mnuListDownloads;
		private System.Windows.Forms.MenuItem mnuListDownloadOpen;
		private System.Windows.Forms.MenuItem mnuListDownloadDelete;
		private System.Windows.Forms.MenuItem mnuListDownloadDeleteFile;
		private System.Windows.Forms.Label lblNoNews;
		#endregion

		#region Delegates
		/// <summary>
		/// These delegate signatures match the event handlers below, so each handler can pass
		/// itself to Invoke with an object[] of its own arguments.
		/// </summary>
		private delegate void CheckUpdateCompletedDelegate(bool callSuccess, ResponseCheckUpdate response);
		private delegate void CompleteFeedParsedDelegate(bool callSuccess, Feed feed, NewsCollection addedNewsList);
		public delegate void CompletedParseAllFeedsDelegate(bool callSuccess);
		private delegate void DownloadProgressChangedDelegate(object sender, DownloaderEventArgs e);
		private delegate void FeedStartedParsingDelegate(bool callSuccess, Feed feed);
		private delegate void UpdateUIDownloadsListDelegate();
		private delegate void UpdateUINewsListDelegate();
		#endregion

		#region First-Time User Experience
		/// <summary>
		/// Order matters: settings are loaded before FirstTimeRun and the splash flag are read,
		/// manager events are hooked before anything starts, and InitializeComponent must run
		/// before UpdateDynamicUI and the list rebuilds, which write to controls and timers.
		/// </summary>
		public MainForm()
		{
			//Add debug log
			Logic.AddDebugLog("Starting up News Interceptor 3 Pocket " + Logic.Settings.APP_VERSION, "Main", LogType.Info);

			//Load settings from disk
			UILogic.LoadSettingsFromDisk();
			// Both settings stores are loaded before Logic.Settings.FirstTimeRun is checked, so
			// that flag comes from disk rather than from a default.
			Logic.LoadSettingsFromDisk();

			//Check if first time run
			if(Logic.Settings.FirstTimeRun)
			{
				// Runs before InitializeComponent, so only its own modal language dialog is on
				// screen at this point.
				FirstTimeRun();
			}

			//Show splash if activated
			if(UILogic.Settings.ShowSplashOnStartup)
			{
				// Shown modelessly, so construction carries on while the splash is visible.
				SplashForm frmSplash = new SplashForm();
				frmSplash.Show();
			}
			
			//Load feed manager
			_ParserManager.MaxNumberThreads = 2;
			// The parser can raise these events from worker threads, which is why each handler
			// starts with an InvokeRequired check.
			_ParserManager.FeedStarted += new FeedStartedEventHandler(this.FeedStartedParsing);
			_ParserManager.ManagerCompleted += new ManagerCompletedEventHandler(this.CompletedParseAllFeeds);
            _ParserManager.FeedParsed += new FeedParsedEventHandler(this.CompleteFeedParsed);

			//Load download manager
			_DownloaderManager.MaxNumberThreads = 1;
			_DownloaderManager.AllowResume = false;
			// StateChanged and CurrentProgressChanged both route to one handler, which rewrites
			// the size, status and date cells of the matching download row.
			_DownloaderManager.StateChanged += new DownloaderHandler(this.DownloadProgressChanged);
			_DownloaderManager.CurrentProgressChanged += new DownloaderHandler(this.DownloadProgressChanged);
			
			//Default windows controls
			InitializeComponent();

			//Update UI
			this.UpdateDynamicUI();
			// The lists are built before any refresh starts, so the user first sees the stored
			// news and downloads.
			this.UpdateUINewsList();
			this.UpdateUIDownloadsList();

			//Download feed list
			if((UILogic.Settings.RefreshFeedsOnStartup) && (!Logic.Settings.WorkOffline))
			{
				// A startup refresh is skipped in offline mode even when RefreshFeedsOnStartup is
				// on; the same offline rule gates the update check below.
				this.StartRefreshAllFeeds();
			}

			//Check for update if settings ok
			if((UILogic.Settings.AutoCheckUpdate) && (!Logic.Settings.WorkOffline))
			{
				this.CheckUpdate();
			}

			//Start downloads in queue
			if(Logic.GetDownloadList().Count > 0)
			{
				// Downloads persisted from an earlier run are handed back to the manager queue
				// here; the list is fetched twice, once for the count and once to add.
				_DownloaderManager.AddDownloadList(Logic.GetDownloadList());
			}
			// Called whether or not anything was queued, so an empty queue simply starts nothing.
			_DownloaderManager.StartAllDownloads();
		}
		
		/// <summary>
		/// Picks the starter configuration by the language chosen in the dialog: French loads the
		/// French file, and any other language falls through to the English one.
		/// </summary>
		private void FirstTimeRun()
		{
			string strFileName;
			LanguageForm frmLanguage = new LanguageForm();
			frmLanguage.ShowDialog();
			UILogic.Settings.Language = frmLanguage.Language;

			//Import configuration settings
			switch(UILogic.Settings.Language)
			{
				case AppLanguage.French:
					strFileName = Helper.GetApplicationStartupPath() + Logic.Settings.FILE_CONFIG_FR;
					break;

				default:
					strFileName = Helper.GetApplicationStartupPath() + Logic.Settings.FILE_CONFIG_EN;
					break;
			}

			// An import failure is only logged; the flag below is still cleared and saved, so this
			// first-run path does not run again on the next start.
			if(!Logic.ImportFile(strFileName))
			{
				Logic.AddDebugLog("Could not load first time config file.", "Main", LogType.Error);
			}

			//Update flag
			Logic.Settings.FirstTimeRun = false;

			//Save files to disk
			UILogic.SaveSettingsToDisk();
			Logic.SaveSettingsToDisk();
		}
		#endregion

		#region Update UI Functions
		/// <summary>
		/// Clears and rebuilds every row from Logic.GetNewsList, so row state such as the selection
		/// is lost on each call.
		/// </summary>
		public void UpdateUINewsList()
		{
			NewsCollection colNews = null;

			//Check if invoke is needed
			if (this.InvokeRequired)
			{
				// Invoke is synchronous, so a worker caller waits until the UI thread has finished
				// the rebuild.
				this.Invoke(new UpdateUINewsListDelegate(this.UpdateUINewsList));
				return;
			}
			
			// A null collection is logged and the method leaves the current rows untouched, since
			// it returns before Items.Clear.
			colNews = Logic.GetNewsList(NewsListView.NI3Pocket);
			if(colNews == null)
			{
				Logic.AddDebugLog("Error while trying to refresh news list, no object.", "Main", LogType.Error);
				return;
			}

			//Needed to hide progress bar when scrolling
			this.lvwNewsList.BeginUpdate(); 

			//Clear list
			this.lvwNewsList.Items.Clear();
			News objectNews;
			ListViewItem newItem;
			// Walks the collection from the end, so the last stored news is shown first; with
			// three items the rows are added for indexes 2, 1, then 0.
			for (int i = colNews.Count - 1; i >= 0; i--)
			{
				// With the ShowUnread filter, only items whose IsNew is true get a row; any other
				// filter value lets every item through.
				objectNews = colNews[i];

				//Check state of news (filter)
				if((_CurrentNewsFilterType != NewsFilterType.ShowUnread) || (objectNews.IsNew))
				{
					newItem = new ListViewItem();

					//Check if the news is new, so we its position
					if(objectNews.IsNew)
					{
						// Blue marks unread news; ObjectSetNewsAsRead turns the row black when the
						// news is marked read, without rebuilding the list.
						newItem.ForeColor = Color.Blue;
					}
					else
					{
						newItem.ForeColor = Color.Black;
					}

					//Specify the image index depending of enclosure type
					switch(Logic.GetNewsEnclosureType(objectNews))
					{
						// These indexes follow the order of the four images in imageListNews;
						// enclosure types not listed leave ImageIndex unset.
						case EnclosureType.Audio:
							newItem.ImageIndex = 0; //Audio
							break;

						case EnclosureType.Document:
							newItem.ImageIndex = 1; //Document
							break;

						case EnclosureType.Executable:
							newItem.ImageIndex = 2; //Executable
							break;

						case EnclosureType.Video:
							newItem.ImageIndex = 3; //Video
							break;
					}

					// Create sub-items for the ListViewItem.
					newItem.Text = objectNews.Title;
					// The sub-items are added in the order Title, Source, Date to match the three
					// columns; the source is the title of the news's feed.
					newItem.SubItems.Add(Logic.GetFeed(objectNews.IdFeed, NewsListView.NI3Pocket).Title);
					newItem.SubItems.Add(objectNews.DateReceived.ToString());
					// The Tag holds the int news ID; other methods cast it back with (int) or
					// compare it through ToString to find a row.
					newItem.Tag = objectNews.ID;

					//Add to list
					this.lvwNewsList.Items.Add(newItem);
				}
			}

			//Refresh List
			this.lvwNewsList.EndUpdate();
		}

		/// <summary>
		/// Same pattern as the news list: marshal to the UI thread, clear, and rebuild every row in
		/// collection order.
		/// </summary>
		public void UpdateUIDownloadsList()
		{
			//Check if invoke is needed
			if (this.InvokeRequired)
			{
				this.Invoke(new UpdateUIDownloadsListDelegate(this.UpdateUIDownloadsList));
				return;
			}
			
			//Needed to hide progress bar when scrolling
			this.lvwDownloadList.BeginUpdate();

			//Clear list
			this.lvwDownloadList.Items.Clear();

			//Set objects
			Download objectDownload;
			// The Tag-to-ID link set below is what DownloadProgressChanged relies on to find a row
			// to update in place.
			DownloadCollection colDownloads = Logic.GetDownloadList();

			//Loop in downloads collection
			ListViewItem newItem;
			for(int i=0; i< colDownloads.Count; i++)
			{
				objectDownload = colDownloads[i];

				newItem = new ListViewItem();

				//Specify the image index depending of enclosure type
				switch(objectDownload.Type)
				{
					case EnclosureType.Audio:
						newItem.ImageIndex = 0; //Audio
						break;

					case EnclosureType.Document:
						newItem.ImageIndex = 1; //Document
						break;

					case EnclosureType.Executable:
						newItem.ImageIndex = 2; //Executable
						break;

					case EnclosureType.Video:
						newItem.ImageIndex = 3; //Video
						break;
				}

				// Create sub-items for the ListViewItem.
				newItem.Text = objectDownload.FileName;
				// Sub-item positions matter: index 1 is size, 2 is status, 3 is date, and
				// DownloadProgressChanged writes to those exact indexes.
				newItem.SubItems.Add(this.GetDisplayDownloadFileSize(objectDownload.TotalSize));
				newItem.SubItems.Add(this.GetDisplayDownloadFileStatus(objectDownload));
				// DateTime.MinValue means the download has no date yet; an empty cell is still
				// added so each row always has four cells and SubItems[3] exists later.
				if(objectDownload.DownloadDate != DateTime.MinValue)
				{
					newItem.SubItems.Add(objectDownload.DownloadDate.ToString());
				}
				else
				{
					newItem.SubItems.Add("");
				}
				// Stores the download's int ID, later matched by string comparison and cast back
				// in lvwDownloadList_SelectedIndexChanged.
				newItem.Tag = objectDownload.ID;

				//Add to list
				this.lvwDownloadList.Items.Add(newItem);
			}

			//Refresh List
			this.lvwDownloadList.EndUpdate();
		}
		#endregion

		#region Feed Downloading Functions
		/// <summary>
		/// Start the parsing of all feeds stored in the local application database.
		/// </summary>
		private void StartRefreshAllFeeds()
		{
			// The IsParsing guard lets both the timer tick and the toolbar button call this
			// without starting a second run while one is in progress.
			FeedCollection colFeeds = null;

			//Check if app is busy (downloading), don't start a full refresh if available
			if(_ParserManager.IsParsing)
			{
				return;
			}

			//Initialize feeds
			colFeeds = Logic.GetFeedList(NewsListView.NI3Pocket);
			// With no feeds, nothing changes: the refresh button stays enabled and the status bar
			// stays hidden.
			if(colFeeds.Count > 0)
			{
				//Set default restrictions
				this.tbrRefreshErrors.Visible = false;
				// The refresh button stays disabled until CompletedParseAllFeeds enables it again;
				// the error button is hidden because a new run starts a fresh error count.
				this.tbrRefreshNews.Enabled = false;

				//Set list of objects to parse
				_ParserManager.AddFeedList(colFeeds);

				//Start parsing
				_ParserManager.StartParsingFeeds();

				//Update UI
				this.statusBar.Text = "[" + _ParserManager.TotalFeedsParsed + "/" + _ParserManager.TotalFeedsInQueue + "]";
				// The status bar shows "[parsed/queued]" progress, for example "[0/5]" just after
				// five feeds are queued.
				this.statusBar.Visible = true;
			}
		}
		
		/// <summary>
		/// Event Invoked by the feed Manager (_ParserManager) when a feed just started parsing. Used to update UI for ex.
		/// </summary>
		/// <param name="callSuccess">Success state of event, false if application couldn't access data (permission, security, connection etc.)</param>
		/// <param name="feed">Invoked feed corresponding to this parsing status</param>
		private void FeedStartedParsing(bool callSuccess, Objects.Feed feed)
		{
			//Check if invoke is needed
			if(this.InvokeRequired)
			{
				// Re-invokes itself on the UI thread with the same two arguments packed into an
				// object array.
				FeedStartedParsingDelegate objDel = new FeedStartedParsingDelegate(this.FeedStartedParsing);
				object[] objArgs = {callSuccess, feed};
				this.Invoke(objDel, objArgs);
			}
		}

		/// <summary>
		/// Event Invoked by the feed Manager (_ParserManager) when all feeds were completed parsing. Used to update UI for ex.
		/// </summary>
		/// <param name="callSuccess">Success state of event, false if application couldn't access data (permission, security, connection etc.)</param>
		private void CompletedParseAllFeeds(bool callSuccess)
		{
			//Check if invoke is needed
			if(this.InvokeRequired)
			{
				// Marshals to the UI thread and returns, so the UI updates below run only on the
				// UI thread.
				CompletedParseAllFeedsDelegate objDel = new CompletedParseAllFeedsDelegate(this.CompletedParseAllFeeds);
				object[] objArgs = {callSuccess};
				this.Invoke(objDel, objArgs);
				return;
			}

			//Update UI
			this.statusBar.Text = "[" + _ParserManager.TotalFeedsParsed + "/" + _ParserManager.TotalFeedsInQueue + "]";
			// Re-enables the refresh button disabled by StartRefreshAllFeeds, so a new refresh can
			// be started.
			this.tbrRefreshNews.Enabled = true;
			
			//Check if news have been added
			if(_ParserManager.TotalNewsFound > 0)
			{
				// The list is rebuilt and both settings stores are saved only when the run found
				// news, so a run with no new items writes nothing to disk.
				this.UpdateUINewsList();

				UILogic.SaveSettingsToDisk();
				Logic.SaveSettingsToDisk();
			}

			//Check for refresh errors
			if(_ParserManager.TotalFeedsError > 0)
			{
				// The error button stays visible until the user clicks it, which opens the Feeds
				// preferences tab and hides it again.
				this.tbrRefreshErrors.Visible = true;
			}
			
			//Reset status bar to normal
			this.statusBar.Visible = false;
			// The final count is written to the status bar above but is not seen, since the bar is
			// hidden and cleared right after.
			this.statusBar.Text = "";
		}

        /// <summary>
        /// Called when a feed parsing is completed.
        /// </summary>
        /// <param name="callSuccess">Success state of event</param>
        /// <param name="objectFeed">Feed parsed</param>
        /// <param name="addedNewsList">News list that were added to the database (new news)</param>
        private void CompleteFeedParsed(bool callSuccess, Feed objectFeed, NewsCollection addedNewsList)
        {
            //Check if invoke is needed
            if (this.InvokeRequired)
            {
                // After marshaling, the status bar shows progress plus the finished feed's title,
                // for example "[2/5] " followed by that title.
                CompleteFeedParsedDelegate objDel = new CompleteFeedParsedDelegate(this.CompleteFeedParsed);
                object[] objArgs = { callSuccess, objectFeed, addedNewsList };
                this.Invoke(objDel, objArgs);
                return;
            }

            //Update UI
            this.statusBar.Text = "[" + _ParserManager.TotalFeedsParsed + "/" + _ParserManager.TotalFeedsInQueue + "] " + objectFeed.Title;
        }
		#endregion
		
		#region Check Update Functions
		/// <summary>
		/// Method invoked when Check Update timer trigger, if user did not disable this feature.
		/// </summary>
		private void CheckUpdate()
		{
			//Lock
			if(_NotificationNewVersionShowed)
			{
				// Once the notification has been shown, both the startup call and every timer tick
				// stop here.
				return;
			}

			//Initialize web service object
			WebServicesLogic ws = new WebServicesLogic();
			// The answer comes back through CheckUpdateCompleted, which marshals itself to the UI
			// thread if needed; a new WebServicesLogic is created on each check.
			ws.CheckUpdateCompleted += new CheckUpdateEventHandler(this.CheckUpdateCompleted);
			ws.CheckUpdate(Logic.Settings.PRODUCT_TAG, Logic.Settings.APP_VERSION);
		}

		/// <summary>
		/// Event invoked when Check Update timer finish its query on the web service.
		/// </summary>
		/// <param name="callSuccess">Success state of event, false if application couldn't access data (permission, security, connection etc.)</param>
		/// <param name="response">Response received from the web service, used to display version information</param>
		private void CheckUpdateCompleted(bool callSuccess, ResponseCheckUpdate response)
		{
			//Check if invoke is needed
			if (this.InvokeRequired)
			{
				// Marshals to the UI thread before reading the response or touching the
				// notification.
				CheckUpdateCompletedDelegate objDel = new CheckUpdateCompletedDelegate(this.CheckUpdateCompleted);
				object[] objArgs = {callSuccess, response};
				this.Invoke(objDel, objArgs);
				return;
			}
			
			//Check error code
			if((!callSuccess) || (response.ErrorCode != WebServiceErrorCode.NoError))
			{
				// On failure the flag stays false, so the next tmrCheckUpdate tick tries again.
				Logic.AddDebugLog("Error while trying to check for new version updates", "Main", LogType.Error);
				return;
			}

			// Nothing happens when the version is current; the timer keeps checking on each
			// interval.
			if(response.NewerVersionAvailable)
			{
				Logic.AddDebugLog("Newer version of application is available for download.", "Main", LogType.Info);

				System.Text.StringBuilder strTextNotif = new System.Text.StringBuilder();
				strTextNotif.Append("<html><body>");
				strTextNotif.Append(UILogic.Text.Show("prefUpdateNewVersion"));
				// The notification body is HTML with an OK link; notification_ResponseSubmitted
				// hides the bubble when the user responds.
				strTextNotif.Append("<br><br><a href=\"OK\">OK</a>");
				strTextNotif.Append("</body></html>");
                
				this.notification.Caption = UILogic.Text.Show("prefUpdateTitle");
				this.notification.Text = strTextNotif.ToString();
				this.notification.Visible = true;
				// Set only after the notification is shown, which turns CheckUpdate into a no-op
				// from then on.
				_NotificationNewVersionShowed = true;
			}
		}
		#endregion

		#region Downloader Functions
		/// <summary>
		/// Finds the row whose Tag string equals the download ID string and rewrites its status,
		/// size and date cells; a download with no row is ignored.
		/// </summary>
		private void DownloadProgressChanged(object sender, DownloaderEventArgs e)
		{
			//Check if invoke is needed
			if(this.InvokeRequired)
			{
				DownloadProgressChangedDelegate objDel = new DownloadProgressChangedDelegate(this.DownloadProgressChanged);
				object[] objArgs = {sender, e};
				this.Invoke(objDel, objArgs);
				return;
			}

			try
			{
				//Find update
				Download objDownload = e.Download;
				if(objDownload != null)
				{
					foreach(ListViewItem objItem in this.lvwDownloadList.Items)
					{
						// Tag and ID are compared as strings, so an int Tag such as 7 matches an
						// ID of 7.
						if(objItem.Tag.ToString() == objDownload.ID.ToString())
						{
							objItem.SubItems[2].Text = this.GetDisplayDownloadFileStatus(e.Download);
							objItem.SubItems[1].Text = this.GetDisplayDownloadFileSize(e.Download.TotalSize);
							// Once a download has a date, each later event for it saves both
							// settings stores, so the date and state survive a restart.
							if(objDownload.DownloadDate != DateTime.MinValue)
							{
								objItem.SubItems[3].Text = objDownload.DownloadDate.ToString();

								//Save in case
								UILogic.SaveSettingsToDisk();
								Logic.SaveSettingsToDisk();
							}
							// Stops at the first matching row, since IDs are unique in the list
							// that UpdateUIDownloadsList builds.
							break;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Logic.AddDebugLog("Error while updating the download progress changed event: " + ex.Message, "Main", LogType.Error);
			}
		}

		/// <summary>
		/// Use this to display the file size using NI3 Pocket's language byte notation.
		/// </summary>
		/// <param name="size">Size in bytes</param>
		/// <returns>Size formatted with current language</returns>
		private string GetDisplayDownloadFileSize(long size)
		{
			string strReturn = "";

			// Zero or negative sizes display as an empty cell; otherwise integer division by 1024
			// floors the value, so 1536 bytes shows as 1 and 1023 bytes shows as 0, followed by
			// the localized unit.
			if(size > 0)
			{
				strReturn = (size / 1024) + " " + UILogic.Text.Show("genKB");
			}

			return strReturn;
		}

		/// <summary>
		/// Use this to display the file status using NI3 Pocket's language notation.
		/// </summary>
		/// <param name="download">Download to display the status of</param>
		/// <returns>Status formatted to the active language</returns>
		private string GetDisplayDownloadFileStatus(Download download)
		{
			string strReturn = "";

			// None with no bytes yet shows the queued text, while None with some bytes shows the
			// percent. Downloading shows the percent, Completed is fixed at 100%, Error shows
			// localized text, and any other state gives an empty string.
			switch(download.State)
			{
				case DownloadState.None:
					if(download.CurrentSize == 0)
					{
						strReturn = UILogic.Text.Show("mainDownloadStateQueued");
					}
					else
					{
						strReturn = download.PercentCompleted + "%";
					}
					break;

				case DownloadState.Downloading:
					strReturn = download.PercentCompleted + "%";
					break;

				case DownloadState.Completed:
					strReturn = "100%";
					break;

				case DownloadState.Error:
					strReturn = UILogic.Text.Show("mainDownloadStateError");
					break;
			}

			return strReturn;
		}
		#endregion

		#region UI Functions
		/// <summary>
		/// Sets every menu, tab, column and label caption from UILogic.Text in the current
		/// language; the designer English strings are replaced here.
		/// </summary>
		public void UpdateUIText()
		{
			//Main form
			this.mnuActions.Text = UILogic.Text.Show("mainMenuActions");
			this.mnuTools.Text = UILogic.Text.Show("mainMenuTools");
			this.mnuAllNewsToOld.Text = UILogic.Text.Show("mainMenuAllNewsToOld");
			this.mnuRemoveAllNews.Text = UILogic.Text.Show("mainMenuRemoveAllNews");
			this.mnuAddFeed.Text = UILogic.Text.Show("mainMenuAddFeed");
			this.mnuFindFeeds.Text = UILogic.Text.Show("mainMenuFindFeeds");
			this.mnuPreferences.Text = UILogic.Text.Show("mainMenuPreferences");
			this.tbrFilterShowUnread.ToolTipText = UILogic.Text.Show("mainMenuFilterShowUnread");
			this.tbrRefreshNews.ToolTipText = UILogic.Text.Show("mainMenuRefreshNews");
			this.tbrRefreshErrors.ToolTipText = UILogic.Text.Show("mainMenuRefreshErrors");
			this.tabNewsList.Text = UILogic.Text.Show("mainTabNewsList");
			this.tabNewsDetails.Text = UILogic.Text.Show("mainTabNewsDetails");
			this.tabDownloads.Text = UILogic.Text.Show("mainTabDownloads");
			this.colTitle.Text = UILogic.Text.Show("mainColTitle");
			this.colSource.Text = UILogic.Text.Show("mainColSource");
			this.colDate.Text = UILogic.Text.Show("mainColDate");
			this.lblNoNews.Text = UILogic.Text.Show("mainDetailsNoNews");
			this.lblSource.Text = UILogic.Text.Show("mainDetailsSource");
			this.lblDate.Text = UILogic.Text.Show("mainDetailsDate");
			this.btnReadNews.Text = UILogic.Text.Show("mainDetailsReadNews");
			this.mnuListNewsRead.Text = UILogic.Text.Show("mainListMenuReadNews");
			this.mnuListNewsDownload.Text = UILogic.Text.Show("mainListMenuDownloadAttachment");
			this.mnuListNewsDelete.Text = UILogic.Text.Show("mainListMenuDeleteNews");
			this.colDownloadFile.Text = UILogic.Text.Show("mainColumnDownloadFile");
			this.colDownloadSize.Text = UILogic.Text.Show("mainColumnDownloadSize");
			this.colDownloadStatus.Text = UILogic.Text.Show("mainColumnDownloadStatus");
			this.colDownloadDate.Text = UILogic.Text.Show("mainColumnDownloadDate");
			this.mnuListDownloadOpen.Text = UILogic.Text.Show("mainListDownloadOpen");
			this.mnuListDownloadDelete.Text = UILogic.Text.Show("mainListDownloadDelete");
			this.mnuListDownloadDeleteFile.Text = UILogic.Text.Show("mainListDownloadDeleteFile");
		}

		/// <summary>
		/// Update UI dynamic elements like timers, multilanguage elements etc.
		/// Invoke after any change to the preferences panel.
		/// </summary>
		public void UpdateDynamicUI()
		{
			//Update timers
			this.tmrRefreshNews.Interval = UILogic.Settings.FeedRefreshTimeInterval * 60000;
			// Update checks run only when auto-check is on and the app is online; the designer
			// sets this timer to 3600000 ms.
			this.tmrCheckUpdate.Enabled = ((UILogic.Settings.AutoCheckUpdate) && (!Logic.Settings.WorkOffline));
			// Refresh ticks run only online; the interval set just above is
			// FeedRefreshTimeInterval minutes times 60000, so 15 becomes 900000 ms and replaces
			// the designer value of 1000.
			this.tmrRefreshNews.Enabled = (!Logic.Settings.WorkOffline);

			//Update language
			UILogic.SetCurrentLanguage(UILogic.Settings.Language);
			// SetCurrentLanguage must run first so UpdateUIText reads the strings of the newly
			// chosen language.
			this.UpdateUIText();

			//Add debug log
			Logic.AddDebugLog("Updated dynamic UI elements", "Main", LogType.Info);
		}

		#endregion

		#region Selected News Functions
		/// <summary>
		/// Open the news in a possibly new web browser.
		/// Do not check if the news is new or not when re-opening the news.
		/// </summary>
		private void OpenSelectedNews()
		{
			//Loop through all items to found the selected one
			if(_SelectedIdNews > 0)
			{
				// Opens the news in the external browser without changing its read state.
				News objectNews = Logic.GetNews(_SelectedIdNews, NewsListView.NI3Pocket);
				if(objectNews != null)
				{
					//Show in real browser
					Logic.OpenNewsInBrowser(objectNews);
				}
			}
		}

		/// <summary>
		/// Loads the selected news description in the details view.
		/// </summary>
		private void ShowSelectedNewsDescription()
		{
            News objectNews;
			// Starts empty, then Content is used if non-blank and Summary replaces it if
			// non-blank, so Summary wins when both exist and an empty page shows when both are
			// blank.
			string strText = "";

			// With no selection, only the no-news label stays visible; when the news ID is not
			// found, the controls keep whatever they showed before.
			if(_SelectedIdNews > 0)
			{
                objectNews = Logic.GetNews(_SelectedIdNews, NewsListView.NI3Pocket);
				if(objectNews != null)
				{
					//Set UI
					this.lblNoNews.Visible = false;
					this.lblNewsTitle.Visible = true;
					this.lblSource.Visible = true;
					this.lblDate.Visible = true;
					this.btnReadNews.Visible = true;
					this.lblNewsSource.Visible = true;
					this.lblNewsDate.Visible = true;
					this.webBrowser.Visible = true;

					//Use content, replaced by summary when available
					if(objectNews.Content.Trim() != "")	{strText = objectNews.Content;}
					if(objectNews.Summary.Trim() != "")	{strText = objectNews.Summary;}
					
					//Load object into UI
					this.lblNewsTitle.Text = objectNews.Title;
					// Looks up the feed through the news's IdFeed to show its title as the source
					// link.
					this.lblNewsSource.Text = Logic.GetFeed(objectNews.IdFeed, NewsListView.NI3Pocket).Title;
					this.lblNewsDate.Text = objectNews.DateReceived.ToString();

					//Load description into web browser
					this.DisplayHtmlInBrowser(strText);
				}
			}
			else
			{
				this.lblNoNews.Visible = true;
				this.lblNewsTitle.Visible = false;
				this.lblSource.Visible = false;
				this.lblDate.Visible = false;
				this.btnReadNews.Visible = false;
				this.lblNewsSource.Visible = false;
				this.lblNewsDate.Visible = false;
				this.webBrowser.Visible = false;
			}
		}

		/// <summary>
		/// Helper method to display HTML body content in the embedded web browser.
		/// The content is wrapped in a full HTML page and saved on disk before loading.
		/// </summary>
		/// <param name="html">HTML body content to display</param>
		private bool DisplayHtmlInBrowser(string html)
		{
			// Returns false when writing the file or navigating throws; the callers in this form
			// ignore the result.
			bool blnFunctionSucceed = false;
			// The page is written to desc.html in the product data folder and loaded through a
			// file URI, so the same path is reused for every description shown.
			string strFileName = "";

			try
			{
				//Complete HTML page to display: marked as coming from the Internet zone, with scripts
				//and plug-ins barred, so the feed's own HTML never runs with local-page rights
				html = "<!-- saved from url=(0014)about:internet -->\r\n<html><head><meta http-equiv=\"Content-Security-Policy\" content=\"script-src 'none'; object-src 'none'\"></head><body>" + html + "</body></html>";

				//Get full path of html filename on disk
				strFileName = Helper.GetProductApplicationDataPath() + "desc.html";

				//Save html text on disk
				Helper.SaveTextFile(strFileName, html, false);

				//Load file in browser
				this.webBrowser.Navigate(new System.Uri("file://" + strFileName));

				// Set only after Navigate has been called, so true means loading was started, not
				// that the page finished loading.
				blnFunctionSucceed = true;
			}
			catch(Exception ex)
			{
				Logic.AddDebugLog("Error while showing HTML in browser: '" + ex.Message + "'", "Main", LogType.Error);
			}

			//Return
			return blnFunctionSucceed;
		}

		/// <summary>
		/// Open the selected news feed in a possibly new web browser.
		/// Do not check if the news is new or not when re-opening the news.
		/// </summary>
		private void OpenSelectedNewsFeedSite()
		{
			// Opens the feed's site rather than the news item; it needs both the news and its feed
			// to be found.
			if(_SelectedIdNews > 0)
			{
				News objectNews = Logic.GetNews(_SelectedIdNews, NewsListView.NI3Pocket);
				if(objectNews != null)
				{
					Feed objectFeed;
					objectFeed = Logic.GetFeed(objectNews.IdFeed, NewsListView.NI3Pocket);
					if(objectFeed != null)
					{
						//Show in real browser
						Logic.OpenSiteInBrowser(objectFeed);
					}
				}
			}
		}

		/// <summary>
		/// Set the selected news state to read.
		/// </summary>
		private void MarkSelectedNewsAsRead()
		{
			try
			{
				if(_SelectedIdNews > 0)
				{
					// Only works if the selected news still has a row; the change stays in memory
					// and this method does not save to disk.
					foreach(ListViewItem objItem in this.lvwNewsList.Items)
					{
						if(objItem.Tag.ToString() == _SelectedIdNews.ToString())
						{
							this.ObjectSetNewsAsRead(_SelectedIdNews, objItem);
							break;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Logic.AddDebugLog("Error while MarkSelectedNewsAsRead: " + ex.Message, "Main", LogType.Error);
			}
		}

		/// <summary>
		/// Set all news as read. Save the feed configuration file back to disk.
		/// </summary>
		private void MarkAllNewsAsRead()
		{
			try
			{
				//Loop through all objects
				foreach(ListViewItem objItem in this.lvwNewsList.Items)
				{
					// Only the rows currently listed are processed, so with the ShowUnread filter
					// this covers exactly the unread items shown.
					int intIdNews = (int)objItem.Tag;

					//Set new to false
					if(intIdNews > 0)
					{
						this.ObjectSetNewsAsRead(intIdNews, objItem);
					}
				}

				//Save news and feed list
				UILogic.SaveSettingsToDisk();
				Logic.SaveSettingsToDisk();
			}
			catch(Exception ex)
			{
				Logic.AddDebugLog("Error while MarkAllNewsAsRead: " + ex.Message, "Main", LogType.Error);
			}
		}

		/// <summary>
		/// Generic method to call by MarkSelectedNewsAsRead or MarkAllNewsAsRead
		/// </summary>
		/// <param name="idNews">ID of the news to work with.</param>
		/// <param name="item">ListView item showing the news.</param>
		/// <returns>Success of the operation, fail or already read</returns>
		private bool ObjectSetNewsAsRead(int idNews, ListViewItem item)
		{
			// Returns true only when the news was new and has now been marked read; news that is
			// already read is left unchanged and returns false.
			News objectNews = null;
			bool blnReturn = false;

			//Find
			objectNews = Logic.GetNews(idNews, NewsListView.NI3Pocket);

			//Do nothing if the news is old
			if(objectNews.IsNew)
			{
				//Set new status to read
				objectNews.IsNew = false;
				item.ForeColor = Color.Black;
				blnReturn = true;
			}

			return blnReturn;
		}

		/// <summary>
		/// Delete the selected news.
		/// </summary>
		private void DeleteSelectedNews()
		{
			try
			{
				if(_SelectedIdNews > 0)
				{
					foreach(ListViewItem objItem in this.lvwNewsList.Items)
					{
						if(objItem.Tag.ToString() == _SelectedIdNews.ToString())
						{
							// Deletes from the store first and then removes the row; the break is
							// needed because the Items collection is changed while the foreach is
							// still running.
							Logic.DeleteNews(_SelectedIdNews, NewsListView.NI3Pocket);
							this.lvwNewsList.Items.Remove(objItem);
							break;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Logic.AddDebugLog("Error while DeleteSelectedNews: " + ex.Message, "Main", LogType.Error);
			}
		}

		/// <summary>
		/// Delete all news. Save object configuration file to disk
		/// </summary>
		private void DeleteAllNews()
		{
			try
			{
				//Loop through all objects
				this.lvwNewsList.BeginUpdate();
				// Deletes only news that has a row, so with the ShowUnread filter, read news that
				// is hidden stays stored.
				foreach(ListViewItem objItem in this.lvwNewsList.Items)
				{
					int intIdNews = (int)objItem.Tag;
					
					Logic.DeleteNews(intIdNews, NewsListView.NI3Pocket);
				}
				// Rows are cleared after the loop rather than one by one, so the foreach never
				// runs over a changing collection.
				this.lvwNewsList.Items.Clear();
				this.lvwNewsList.EndUpdate();

				//Refresh UI
				_SelectedIdNews = 0;

				//Save news list
				UILogic.SaveSettingsToDisk();
				Logic.SaveSettingsToDisk();
			}
			catch(Exception ex)
			{
				Logic.AddDebugLog("Error while DeleteAllNews: " + ex.Message, "Main", LogType.Error);
			}
		}
		#endregion
		
		#region Downloader Functions
		private void AddSelectedNewsToDownloads()
		{
			//Loop through all items to found the selected one
			if(_SelectedIdNews > 0)
			{
				News objectNews = Logic.GetNews(_SelectedIdNews, NewsListView.NI3Pocket);
				if(objectNews != null)
				{
					//Add download to object and download manager
					Download objDownload = this.AddNewsAttachmentToDownload(objectNews, NewsListView.NI3Pocket);
					// After the rebuild, the new row is selected on the Downloads tab, which is
					// index 2 because it is the third tab added to tabControl.
					if(objDownload != null)
					{
						//Update downloads UI
						this.UpdateUIDownloadsList();

						//Show dowload tab
						this.tabControl.SelectedIndex = 2;

						//Find update
						foreach(ListViewItem objItem in this.lvwDownloadList.Items)
						{
							// Matches the new download's ID against each row Tag to select the row
							// just added.
							if(objItem.Tag.ToString() == objDownload.ID.ToString())
							{
								objItem.Selected = true;
								break;
							}
						}
						// Saves right away so the queued download is restored into the manager by
						// the constructor on the next start.
						UILogic.SaveSettingsToDisk();
						Logic.SaveSettingsToDisk();
					}
				}
			}
		}

		/// <summary>
		/// Use this to add the enclosure of a news to the download queue.
		/// </summary>
		/// <param name="news">News to retrieve the enclosure from</param>
		/// <param name="view">News list view the news belongs to</param>
		/// <returns>The download added to queue, null if it could not be initialized</returns>
		private Download AddNewsAttachmentToDownload(News news, NewsListView view)
		{
            Download objDownload = null;

			try
			{
				//Add object to application queue
				objDownload = Logic.AddDownload(news, view);
				// The manager queue is only fed when Logic accepted the download. If the manager
				// throws after that, the error is logged and the download is still returned.
				if(objDownload != null)
				{
					//Add to download manager queue
					_DownloaderManager.AddDownload(objDownload);
				}
			}
			catch(Exception ex)
			{
				Logic.AddDebugLog("Error while adding news attachment to download list: " + ex.Message, "Main", LogType.Error);
			}

			return objDownload;
		}
		#endregion

		#region Toolbar Functions
		private void ShowPreferences(PreferencesWindowTab tab)
		{
			PreferencesForm frmPreferences = new PreferencesForm(tab);
			DialogResult eResult = frmPreferences.ShowDialog();
			// Only OK applies the new settings: timers, language and captions first, then a list
			// rebuild.
			if(eResult == DialogResult.OK)
			{
				//Update UI elements with new settings (refresh rate, language etc.)
				this.UpdateDynamicUI();

				//Refresh list with categories
				this.UpdateUINewsList();
			}
		}

		private void ChangeNewsFilterType(NewsFilterType type)
		{
			// The rebuilt list has no selection, so the selected ID is reset to 0 and the details
			// view falls back to its no-news state.
			_CurrentNewsFilterType = type;
			this.UpdateUINewsList();
			_SelectedIdNews = 0;
			this.ShowSelectedNewsDescription();
		}
		#endregion
		
		#region Downloads Functions
		private void OpenSelectedDownloadFile()
		{
			if(_SelectedIdDownload > 0)
			{
				Download objDownload = Logic.GetDownload(_SelectedIdDownload);
				if(objDownload != null)
				{
					// Only completed downloads open; the path is DownloadPath followed directly by
					// FileName, so DownloadPath must already end with a separator.
					if(objDownload.State == DownloadState.Completed)
					{
						//Execute file in processus
						Helper.ExecuteFile(objDownload.DownloadPath + objDownload.FileName);
					}
				}
			}
		}

		private void DeleteSelectedDownloads(bool deleteFileOnDisk)
		{
			if(_SelectedIdDownload > 0)
			{
				// Acts only if the selected ID still has a row. The manager entry, with its disk
				// file when asked, is removed first, then the application record, then the list is
				// rebuilt.
				foreach(ListViewItem objItem in this.lvwDownloadList.Items)
				{
					if(objItem.Tag.ToString() == _SelectedIdDownload.ToString())
					{
						//Delete file on disk and delete download object list
						_DownloaderManager.DeleteDownload(_SelectedIdDownload, deleteFileOnDisk);
						Logic.DeleteDownload(_SelectedIdDownload);
						this.UpdateUIDownloadsList();
						break;
					}
				}
			}
		}
		#endregion
		
		#region App Functions
		public void TerminateApp()
		{
			// After stopping, this loops until the manager reports it is idle, and
			// Application.DoEvents lets pending Invoke calls from download events run on the UI
			// thread meanwhile.
			_DownloaderManager.StopAllDownloads();
			while(_DownloaderManager.IsDownloading)
			{
				Application.DoEvents();
			}

			//Save settings
			UILogic.SaveSettingsToDisk();
			// Both stores are saved after the downloads stop, so the final download states are
			// written.
			Logic.SaveSettingsToDisk();
		}
		#endregion

		#region Designer Generated Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes only the components container; the static managers are not disposed here.
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.mnuActions = new System.Windows.Forms.MenuItem();
            this.mnuAllNewsToOld = new System.Windows.Forms.MenuItem();
            this.mnuRemoveAllNews = new System.Windows.Forms.MenuItem();
            this.mnuTools = new System.Windows.Forms.MenuItem();
            this.mnuAddFeed = new System.Windows.Forms.MenuItem();
            this.mnuFindFeeds = new System.Windows.Forms.MenuItem();
            this.mnuToolsSeparator1 = new System.Windows.Forms.MenuItem();
            this.mnuPreferences = new System.Windows.Forms.MenuItem();
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.tbrFilterShowUnread = new System.Windows.Forms.ToolBarButton();
            this.tbrRefreshNews = new System.Windows.Forms.ToolBarButton();
            this.tbrPauseDownloads = new System.Windows.Forms.ToolBarButton();
            this.tbrRefreshErrors = new System.Windows.Forms.ToolBarButton();
            this.imageListToolbar = new System.Windows.Forms.ImageList();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabNewsList = new System.Windows.Forms.TabPage();
            this.lvwNewsList = new System.Windows.Forms.ListView();
            this.colTitle = new System.Windows.Forms.ColumnHeader();
            this.colSource = new System.Windows.Forms.ColumnHeader();
            this.colDate = new System.Windows.Forms.ColumnHeader();
            this.mnuListNews = new System.Windows.Forms.ContextMenu();
            this.mnuListNewsRead = new System.Windows.Forms.MenuItem();
            this.mnuListNewsDownload = new System.Windows.Forms.MenuItem();
            this.mnuListNewsDelete = new System.Windows.Forms.MenuItem();
            this.imageListNews = new System.Windows.Forms.ImageList();
            this.tabNewsDetails = new System.Windows.Forms.TabPage();
            this.lblNewsSource = new System.Windows.Forms.LinkLabel();
            this.lblSource = new System.Windows.Forms.Label();
            this.lblDate = new System.Windows.Forms.Label();
            this.btnReadNews = new System.Windows.Forms.Button();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.lblNewsDate = new System.Windows.Forms.Label();
            this.lblNewsTitle = new System.Windows.Forms.Label();
            this.tabDownloads = new System.Windows.Forms.TabPage();
            this.lvwDownloadList = new System.Windows.Forms.ListView();
            this.colDownloadFile = new System.Windows.Forms.ColumnHeader();
            this.colDownloadSize = new System.Windows.Forms.ColumnHeader();
            this.colDownloadStatus = new System.Windows.Forms.ColumnHeader();
            this.colDownloadDate = new System.Windows.Forms.ColumnHeader();
            this.mnuListDownloads = new System.Windows.Forms.ContextMenu();
            this.mnuListDownloadOpen = new System.Windows.Forms.MenuItem();
            this.mnuListDownloadDelete = new System.Windows.Forms.MenuItem();
            this.mnuListDownloadDeleteFile = new System.Windows.Forms.MenuItem();
            this.notification = new Microsoft.WindowsCE.Forms.Notification();
            this.tmrCheckUpdate = new System.Windows.Forms.Timer();
            this.tmrRefreshNews = new System.Windows.Forms.Timer();
            this.lblNoNews = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.tabNewsList.SuspendLayout();
            this.tabNewsDetails.SuspendLayout();
            this.tabDownloads.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.mnuActions);
            this.mainMenu.MenuItems.Add(this.mnuTools);
            // 
            // mnuActions
            // 
            this.mnuActions.MenuItems.Add(this.mnuAllNewsToOld);
            this.mnuActions.MenuItems.Add(this.mnuRemoveAllNews);
            this.mnuActions.Text = "Actions";
            // 
            // mnuAllNewsToOld
            // 
            this.mnuAllNewsToOld.Text = "Mark all news as old";
            this.mnuAllNewsToOld.Click += new System.EventHandler(this.mnuAllNewsToOld_Click);
            // 
            // mnuRemoveAllNews
            // 
            this.mnuRemoveAllNews.Text = "Remove all news";
            this.mnuRemoveAllNews.Click += new System.EventHandler(this.mnuRemoveAllNews_Click);
            // 
            // mnuTools
            // 
            this.mnuTools.MenuItems.Add(this.mnuAddFeed);
            this.mnuTools.MenuItems.Add(this.mnuFindFeeds);
            this.mnuTools.MenuItems.Add(this.mnuToolsSeparator1);
            this.mnuTools.MenuItems.Add(this.mnuPreferences);
            this.mnuTools.Text = "Tools";
            // 
            // mnuAddFeed
            // 
            this.mnuAddFeed.Text = "Add a feed...";
            this.mnuAddFeed.Click += new System.EventHandler(this.mnuAddFeed_Click);
            // 
            // mnuFindFeeds
            // 
            this.mnuFindFeeds.Text = "Find feeds...";
            this.mnuFindFeeds.Click += new System.EventHandler(this.mnuFindFeeds_Click);
            // 
            // mnuToolsSeparator1
            // 
            this.mnuToolsSeparator1.Text = "-";
            // 
            // mnuPreferences
            // 
            this.mnuPreferences.Text = "Preferences...";
            this.mnuPreferences.Click += new System.EventHandler(this.mnuPreferences_Click);
            // 
            // toolBar
            // 
            this.toolBar.Buttons.Add(this.tbrFilterShowUnread);
            this.toolBar.Buttons.Add(this.tbrRefreshNews);
            this.toolBar.Buttons.Add(this.tbrPauseDownloads);
            this.toolBar.Buttons.Add(this.tbrRefreshErrors);
            this.toolBar.ImageList = this.imageListToolbar;
            this.toolBar.Name = "toolBar";
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // 
            // tbrFilterShowUnread
            // 
            this.tbrFilterShowUnread.ImageIndex = 2;
            this.tbrFilterShowUnread.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // tbrRefreshNews
            // 
            this.tbrRefreshNews.ImageIndex = 0;
            // 
            // tbrPauseDownloads
            // 
            this.tbrPauseDownloads.ImageIndex = 3;
            this.tbrPauseDownloads.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.tbrPauseDownloads.Visible = false;
            // 
            // tbrRefreshErrors
            // 
            this.tbrRefreshErrors.ImageIndex = 1;
            this.tbrRefreshErrors.Visible = false;
            // 
            // imageListToolbar
            // 
            this.imageListToolbar.Images.Clear();
            this.imageListToolbar.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
            this.imageListToolbar.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource1"))));
            this.imageListToolbar.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource2"))));
            this.imageListToolbar.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource3"))));
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 246);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(240, 22);
            this.statusBar.Visible = false;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabNewsList);
            this.tabControl.Controls.Add(this.tabNewsDetails);
            this.tabControl.Controls.Add(this.tabDownloads);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(240, 246);
            this.tabControl.TabIndex = 2;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabNewsList
            // 
            this.tabNewsList.Controls.Add(this.lvwNewsList);
            this.tabNewsList.Location = new System.Drawing.Point(0, 0);
            this.tabNewsList.Name = "tabNewsList";
            this.tabNewsList.Size = new System.Drawing.Size(240, 223);
            this.tabNewsList.Text = "News List";
            // 
            // lvwNewsList
            // 
            this.lvwNewsList.Columns.Add(this.colTitle);
            this.lvwNewsList.Columns.Add(this.colSource);
            this.lvwNewsList.Columns.Add(this.colDate);
            this.lvwNewsList.ContextMenu = this.mnuListNews;
            this.lvwNewsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwNewsList.FullRowSelect = true;
            this.lvwNewsList.Location = new System.Drawing.Point(0, 0);
            this.lvwNewsList.Name = "lvwNewsList";
            this.lvwNewsList.Size = new System.Drawing.Size(240, 223);
            this.lvwNewsList.SmallImageList = this.imageListNews;
            this.lvwNewsList.TabIndex = 0;
            this.lvwNewsList.View = System.Windows.Forms.View.Details;
            this.lvwNewsList.ItemActivate += new System.EventHandler(this.lvwNewsList_ItemActivate);
            this.lvwNewsList.SelectedIndexChanged += new System.EventHandler(this.lvwNewsList_SelectedIndexChanged);
            // 
            // colTitle
            // 
            this.colTitle.Text = "Title";
            this.colTitle.Width = 200;
            // 
            // colSource
            // 
            this.colSource.Text = "Source";
            this.colSource.Width = 100;
            // 
            // colDate
            // 
            this.colDate.Text = "Date";
            this.colDate.Width = 125;
            // 
            // mnuListNews
            // 
            this.mnuListNews.MenuItems.Add(this.mnuListNewsRead);
            this.mnuListNews.MenuItems.Add(this.mnuListNewsDownload);
            this.mnuListNews.MenuItems.Add(this.mnuListNewsDelete);
            this.mnuListNews.Popup += new System.EventHandler(this.mnuListNews_Popup);
            // 
            // mnuListNewsRead
            // 
            this.mnuListNewsRead.Text = "Read news";
            this.mnuListNewsRead.Click += new System.EventHandler(this.mnuListNewsRead_Click);
            // 
            // mnuListNewsDownload
            // 
            this.mnuListNewsDownload.Text = "Download attachment";
            this.mnuListNewsDownload.Click += new System.EventHandler(this.mnuListNewsDownload_Click);
            // 
            // mnuListNewsDelete
            // 
            this.mnuListNewsDelete.Text = "Delete";
            this.mnuListNewsDelete.Click += new System.EventHandler(this.mnuListNewsDelete_Click);
            // 
            // imageListNews
            // 
            this.imageListNews.Images.Clear();
            this.imageListNews.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this.imageListNews.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            this.imageListNews.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
            this.imageListNews.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
            // 
            // tabNewsDetails
            // 
            this.tabNewsDetails.Controls.Add(this.lblNoNews);
            this.tabNewsDetails.Controls.Add(this.lblNewsSource);
            this.tabNewsDetails.Controls.Add(this.lblSource);
            this.tabNewsDetails.Controls.Add(this.lblDate);
            this.tabNewsDetails.Controls.Add(this.btnReadNews);
            this.tabNewsDetails.Controls.Add(this.webBrowser);
            this.tabNewsDetails.Controls.Add(this.lblNewsDate);
            this.tabNewsDetails.Controls.Add(this.lblNewsTitle);
            this.tabNewsDetails.Location = new System.Drawing.Point(0, 0);
            this.tabNewsDetails.Name = "tabNewsDetails";
            this.tabNewsDetails.Size = new System.Drawing.Size(240, 223);
            this.tabNewsDetails.Text = "Details";
            // 
            // lblNewsSource
            // 
            this.lblNewsSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNewsSource.Location = new System.Drawing.Point(60, 47);
            this.lblNewsSource.Name = "lblNewsSource";
            this.lblNewsSource.Size = new System.Drawing.Size(173, 19);
            this.lblNewsSource.TabIndex = 11;
            this.lblNewsSource.Text = "Source";
            this.lblNewsSource.Click += new System.EventHandler(this.lblNewsSource_Click);
            // 
            // lblSource
            // 
            this.lblSource.Location = new System.Drawing.Point(3, 46);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(51, 20);
            this.lblSource.Text = "Source:";
            // 
            // lblDate
            // 
            this.lblDate.Location = new System.Drawing.Point(3, 66);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(51, 16);
            this.lblDate.Text = "Date:";
            // 
            // btnReadNews
            // 
            this.btnReadNews.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReadNews.Location = new System.Drawing.Point(123, 201);
            this.btnReadNews.Name = "btnReadNews";
            this.btnReadNews.Size = new System.Drawing.Size(114, 22);
            this.btnReadNews.TabIndex = 4;
            this.btnReadNews.Text = "Read";
            this.btnReadNews.Click += new System.EventHandler(this.btnReadNews_Click);
            // 
            // webBrowser
            // 
            this.webBrowser.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.webBrowser.Location = new System.Drawing.Point(3, 85);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(234, 110);
            this.webBrowser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.webBrowser_Navigated);
            // 
            // lblNewsDate
            // 
            this.lblNewsDate.Location = new System.Drawing.Point(60, 67);
            this.lblNewsDate.Name = "lblNewsDate";
            this.lblNewsDate.Size = new System.Drawing.Size(177, 15);
            this.lblNewsDate.Text = "2005-05-05 20h30";
            // 
            // lblNewsTitle
            // 
            this.lblNewsTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNewsTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblNewsTitle.Location = new System.Drawing.Point(3, 4);
            this.lblNewsTitle.Name = "lblNewsTitle";
            this.lblNewsTitle.Size = new System.Drawing.Size(234, 42);
            this.lblNewsTitle.Text = "Title";
            // 
            // tabDownloads
            // 
            this.tabDownloads.Controls.Add(this.lvwDownloadList);
            this.tabDownloads.Location = new System.Drawing.Point(0, 0);
            this.tabDownloads.Name = "tabDownloads";
            this.tabDownloads.Size = new System.Drawing.Size(232, 220);
            this.tabDownloads.Text = "Downloads";
            // 
            // lvwDownloadList
            // 
            this.lvwDownloadList.Columns.Add(this.colDownloadFile);
            this.lvwDownloadList.Columns.Add(this.colDownloadSize);
            this.lvwDownloadList.Columns.Add(this.colDownloadStatus);
            this.lvwDownloadList.Columns.Add(this.colDownloadDate);
            this.lvwDownloadList.ContextMenu = this.mnuListDownloads;
            this.lvwDownloadList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwDownloadList.Location = new System.Drawing.Point(0, 0);
            this.lvwDownloadList.Name = "lvwDownloadList";
            this.lvwDownloadList.Size = new System.Drawing.Size(232, 220);
            this.lvwDownloadList.SmallImageList = this.imageListNews;
            this.lvwDownloadList.TabIndex = 0;
            this.lvwDownloadList.View = System.Windows.Forms.View.Details;
            this.lvwDownloadList.SelectedIndexChanged += new System.EventHandler(this.lvwDownloadList_SelectedIndexChanged);
            // 
            // colDownloadFile
            // 
            this.colDownloadFile.Text = "File";
            this.colDownloadFile.Width = 115;
            // 
            // colDownloadSize
            // 
            this.colDownloadSize.Text = "Size";
            this.colDownloadSize.Width = 60;
            // 
            // colDownloadStatus
            // 
            this.colDownloadStatus.Text = "Status";
            this.colDownloadStatus.Width = 60;
            // 
            // colDownloadDate
            // 
            this.colDownloadDate.Text = "Date";
            this.colDownloadDate.Width = 100;
            // 
            // mnuListDownloads
            // 
            this.mnuListDownloads.MenuItems.Add(this.mnuListDownloadOpen);
            this.mnuListDownloads.MenuItems.Add(this.mnuListDownloadDelete);
            this.mnuListDownloads.MenuItems.Add(this.mnuListDownloadDeleteFile);
            this.mnuListDownloads.Popup += new System.EventHandler(this.mnuListDownloads_Popup);
            // 
            // mnuListDownloadOpen
            // 
            this.mnuListDownloadOpen.Text = "Open file";
            this.mnuListDownloadOpen.Click += new System.EventHandler(this.mnuListDownloadOpen_Click);
            // 
            // mnuListDownloadDelete
            // 
            this.mnuListDownloadDelete.Text = "Delete";
            this.mnuListDownloadDelete.Click += new System.EventHandler(this.mnuListDownloadDelete_Click);
            // 
            // mnuListDownloadDeleteFile
            // 
            this.mnuListDownloadDeleteFile.Text = "Delete + file on disk";
            this.mnuListDownloadDeleteFile.Click += new System.EventHandler(this.mnuListDownloadDeleteFile_Click);
            // 
            // notification
            // 
            this.notification.Icon = ((System.Drawing.Icon)(resources.GetObject("notification.Icon")));
            this.notification.InitialDuration = 20;
            this.notification.Text = "";
            this.notification.ResponseSubmitted += new Microsoft.WindowsCE.Forms.ResponseSubmittedEventHandler(this.notification_ResponseSubmitted);
            // 
            // tmrCheckUpdate
            // 
            this.tmrCheckUpdate.Interval = 3600000;
            this.tmrCheckUpdate.Tick += new System.EventHandler(this.tmrCheckUpdate_Tick);
            // 
            // tmrRefreshNews
            // 
            this.tmrRefreshNews.Interval = 1000;
            this.tmrRefreshNews.Tick += new System.EventHandler(this.tmrRefreshNews_Tick);
            // 
            // lblNoNews
            // 
            this.lblNoNews.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoNews.Location = new System.Drawing.Point(7, 27);
            this.lblNoNews.Name = "lblNoNews";
            this.lblNoNews.Size = new System.Drawing.Size(226, 20);
            this.lblNoNews.Text = "No news selected";
            this.lblNoNews.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.toolBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.Name = "MainForm";
            this.Text = "News Interceptor 3 Pocket";
            this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.tabControl.ResumeLayout(false);
            this.tabNewsList.ResumeLayout(false);
            this.tabNewsDetails.ResumeLayout(false);
            this.tabDownloads.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region Events
		/// <summary>
		/// Buttons are told apart by reference; the pause-downloads button is hidden in the
		/// designer and has no branch here.
		/// </summary>
		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			//Refresh all news
			if(e.Button.Equals(this.tbrRefreshNews))
			{
				this.StartRefreshAllFeeds();
			}

			//Report refresh errors
			else if(e.Button.Equals(this.tbrRefreshErrors))
			{
				// Opens preferences on the Feeds tab and then hides the error button, whether or
				// not the dialog was confirmed.
				this.ShowPreferences(PreferencesWindowTab.Feeds);
				this.tbrRefreshErrors.Visible = false;
			}

			//Show all = Filter
			else if(e.Button.Equals(this.tbrFilterShowUnread))
			{
				// Pushed already reflects the toggle's new state when this event runs, so pushed
				// means show unread only.
				if(this.tbrFilterShowUnread.Pushed)
				{
					ChangeNewsFilterType(NewsFilterType.ShowUnread);
				}
				else
				{
					ChangeNewsFilterType(NewsFilterType.NoFilter);
				}
			}
		}

		private void mnuPreferences_Click(object sender, System.EventArgs e)
		{
			ShowPreferences(PreferencesWindowTab.General);
		}

		/// <summary>
		/// Any response, including the OK link in the HTML body, just hides the notification.
		/// </summary>
		private void notification_ResponseSubmitted(object sender, ResponseSubmittedEventArgs e)
		{
			//Hide
			this.notification.Visible = false;
		}

		/// <summary>
		/// Runs every tmrCheckUpdate interval while UpdateDynamicUI keeps the timer enabled;
		/// CheckUpdate stops once the notification has been shown.
		/// </summary>
		private void tmrCheckUpdate_Tick(object sender, System.EventArgs e)
		{
			//Call check update
			CheckUpdate();
		}

		private void mnuFindFeeds_Click(object sender, System.EventArgs e)
		{
			FindFeedsForm frmFindFeeds = new FindFeedsForm();
			DialogResult eResult = frmFindFeeds.ShowDialog();
			// Only an OK result rebuilds the list to show the new feeds.
			if(eResult == DialogResult.OK)
			{
				//Refresh list with new feeds
				this.UpdateUINewsList();
			}
		}

		private void mnuAddFeed_Click(object sender, System.EventArgs e)
		{
			FeedForm frmFeed = new FeedForm();
			DialogResult eResult = frmFeed.ShowDialog();
			if(eResult == DialogResult.OK)
			{
				//Refresh list with new feed
				this.UpdateUINewsList();
			}
		}

		private void mnuListNewsRead_Click(object sender, System.EventArgs e)
		{
			this.OpenSelectedNews();
		}

		/// <summary>
		/// Switching to the Details tab raises tabControl_SelectedIndexChanged, which loads the
		/// description and marks the news read.
		/// </summary>
		private void lvwNewsList_ItemActivate(object sender, System.EventArgs e)
		{
			//Show news detail page
			this.tabControl.SelectedIndex = 1;
		}

		private void lvwNewsList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Zero or several selected rows both reset the selection to 0, so the actions only
				// run on a single news item.
				if(this.lvwNewsList.SelectedIndices.Count == 1)
				{
					_SelectedIdNews = (int)this.lvwNewsList.Items[this.lvwNewsList.SelectedIndices[0]].Tag;
				}
				else
				{
					_SelectedIdNews = 0;
				}
			}
			catch(Exception ex)
			{
				Logic.AddDebugLog("Error when selected index changed event: " + ex.Message, "Main", LogType.Error);
			}
		}

		private void btnReadNews_Click(object sender, System.EventArgs e)
		{
			this.OpenSelectedNews();
		}

		/// <summary>
		/// The SelectedIndexChanged event does not fire when the Details tab is already selected,
		/// so reselecting it does not reload the page.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//Event called only if click actually changed the tab
			//Details tab Action
			if(this.tabControl.SelectedIndex == 1)
			{
				//Show description (prepare for update before selection change)
				this.ShowSelectedNewsDescription();

				//Mark news as read
				this.MarkSelectedNewsAsRead();
			}
		}

		private void lblNewsSource_Click(object sender, System.EventArgs e)
		{
			this.OpenSelectedNewsFeedSite();
		}

		private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			//Don't need to follow the local page loading, only on link click
			try
			{
				string strUrl = e.Url.ToString().Trim();
				if((strUrl.Length > 5) && (strUrl.IndexOf("http:") == 0))
				{
					//Stop loading page
					this.webBrowser.Stop();

					//Reload the description
					this.ShowSelectedNewsDescription();

					//Open URL in browser
					if(strUrl != "about:blank")
					{
						//Restore hash signs
						strUrl = strUrl.Replace("%35%", "#");
						// The "%35%" sequence is turned back into "#" before the URL is handed to
						// Logic.OpenUrlInBrowser.
						Logic.OpenUrlInBrowser(strUrl);
					}
				}
			}
			catch(Exception ex)
			{
				Logic.AddDebugLog("Error while opening URL in browser after navigated: '" + ex.Message + "'", "Main", LogType.Error);
			}
		}

		private void mnuAllNewsToOld_Click(object sender, System.EventArgs e)
		{
			this.MarkAllNewsAsRead();
		}

		private void mnuListNewsDelete_Click(object sender, System.EventArgs e)
		{
			this.DeleteSelectedNews();
		}

		private void mnuRemoveAllNews_Click(object sender, System.EventArgs e)
		{
			//Confirm
			DialogResult eDlgResult = MessageBox.Show(UILogic.Text.Show("mainDeleteAllNewsDesc"), UILogic.Text.Show("mainDeleteTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
			// No is the default button, so dismissing with the default choice keeps all news.
			if(eDlgResult == DialogResult.No)
			{
				return;
			}

			//Clear all
			this.DeleteAllNews();
		}

		private void mnuListNews_Popup(object sender, System.EventArgs e)
		{
			if(_SelectedIdNews == 0)
			{
				this.mnuListNewsRead.Enabled = false;
				this.mnuListNewsDelete.Enabled = false;
			}
			else
			{
				this.mnuListNewsRead.Enabled = true;
				this.mnuListNewsDelete.Enabled = true;

				News objectNews = Logic.GetNews(_SelectedIdNews, NewsListView.NI3Pocket);
				if(objectNews != null)
				{
					// An empty EnclosureUrl means there is nothing to download, so the download
					// item is disabled for that news.
					if(objectNews.EnclosureUrl == "")
					{
						this.mnuListNewsDownload.Enabled = false;
					}
					else
					{
						this.mnuListNewsDownload.Enabled = true;
					}
				}

			}
		}

		/// <summary>
		/// StartRefreshAllFeeds does nothing while a run is still parsing, so a tick during a slow
		/// refresh is skipped.
		/// </summary>
		private void tmrRefreshNews_Tick(object sender, System.EventArgs e)
		{
			//Refresh all the news
			this.StartRefreshAllFeeds();
		}

		private void MainForm_Deactivate(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Closing waits in TerminateApp until the downloads stop and then saves both settings
		/// stores.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.TerminateApp();
		}

		private void mnuListNewsDownload_Click(object sender, System.EventArgs e)
		{
			this.AddSelectedNewsToDownloads();
		}

		private void mnuListDownloadOpen_Click(object sender, System.EventArgs e)
		{
			this.OpenSelectedDownloadFile();
		}

		private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void lvwDownloadList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				if(this.lvwDownloadList.SelectedIndices.Count == 1)
				{
					// The Tag is cast straight to int, which works because UpdateUIDownloadsList
					// stores the int download ID there.
					_SelectedIdDownload = (int)this.lvwDownloadList.Items[this.lvwDownloadList.SelectedIndices[0]].Tag;
				}
				else
				{
					_SelectedIdDownload = 0;
				}
			}
			catch(Exception ex)
			{
				Logic.AddDebugLog("Error when selected download index changed event: " + ex.Message, "Main", LogType.Error);
			}
		}

		private void mnuListDownloadDelete_Click(object sender, System.EventArgs e)
		{
			this.DeleteSelectedDownloads(false);
		}

		private void mnuListDownloadDeleteFile_Click(object sender, System.EventArgs e)
		{
			this.DeleteSelectedDownloads(true);
		}

		private void mnuListDownloads_Popup(object sender, System.EventArgs e)
		{
			// All items start disabled. A running download keeps them all disabled, a completed
			// one enables Open, and any download that is not running enables both delete items.
			this.mnuListDownloadOpen.Enabled = false;
			this.mnuListDownloadDelete.Enabled = false;
			this.mnuListDownloadDeleteFile.Enabled = false;

			if(_SelectedIdDownload > 0)
			{
				Download objDownload = Logic.GetDownload(_SelectedIdDownload);
				if(objDownload != null)
				{
					//If it's running do not enable any controls
					if(objDownload.State != DownloadState.Downloading)
					{
						//Open enabled if download completed
						if(objDownload.State == DownloadState.Completed)
						{
							this.mnuListDownloadOpen.Enabled = true;
						}

						//Other controls can be enabled
						this.mnuListDownloadDelete.Enabled = true;
						this.mnuListDownloadDeleteFile.Enabled = true;
					}
				}
			}
		}
		#endregion

	}
}
