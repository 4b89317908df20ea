/*
 * A dialog that sends a feed search to the web service and lists the feeds it returns. The search
 * runs asynchronously through WebServicesLogic, and FindFeedsCompleted returns to the UI thread
 * before it fills a checkbox list. Each list item carries its Feed in Tag. OK copies the ticked
 * feeds into the personal list and writes settings and store to disk. For the "since ID" search,
 * the highest feed ID received is kept in Logic.Settings, and that value is sent with the next
 * search of that kind.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

using BeldeRia.NI3.Pocket.Objects;

namespace BeldeRia.NI3.Pocket.Client
{
	/// <summary>
	/// Find feeds dialog. It asks the web service for feeds (latest added, by keyword, new since the
	/// last ID received, most popular); OK adds the ticked ones to the "Pocket" category.
	/// </summary>
	public class FindFeedsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem btnSave;
		private System.Windows.Forms.MenuItem btnCancel;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.ComboBox cboType;
		private System.Windows.Forms.Label lblKeyword;
		private System.Windows.Forms.TextBox txtKeyword;
		private System.Windows.Forms.Button btnSearch;
		private System.Windows.Forms.ListView lvwFeeds;
		private System.Windows.Forms.ColumnHeader colFeedTitle;
		private System.Windows.Forms.ColumnHeader colFeedUrl;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;

		/// <summary>
		/// Set when Search is clicked and read again when the reply arrives, so changing the combo
		/// while a search runs does not change how that reply is handled.
		/// </summary>
		private WebServiceFindFeedsType _SearchType;

		#region Constructor region

		public FindFeedsForm()
		{
			Logic.AddDebugLog("Opening Find feeds window", "FindFeeds", LogType.Info);
			InitializeComponent();
			UpdateUIText();
			// Must follow UpdateUIText, which fills the combo; index 0 is not valid on an empty
			// list. The change raises SelectedIndexChanged, which disables the keyword box.
			this.cboType.SelectedIndex = 0;
			// Set first so that closing the form any way other than OK reports Cancel to the
			// caller of ShowDialog.
			this.DialogResult = DialogResult.Cancel;
		}

		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.btnSave = new System.Windows.Forms.MenuItem();
			this.btnCancel = new System.Windows.Forms.MenuItem();
			this.lblType = new System.Windows.Forms.Label();
			this.cboType = new System.Windows.Forms.ComboBox();
			this.lblKeyword = new System.Windows.Forms.Label();
			this.txtKeyword = new System.Windows.Forms.TextBox();
			this.btnSearch = new System.Windows.Forms.Button();
			this.lvwFeeds = new System.Windows.Forms.ListView();
			this.colFeedTitle = new System.Windows.Forms.ColumnHeader();
			this.colFeedUrl = new System.Windows.Forms.ColumnHeader();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.btnSave);
			this.mainMenu.MenuItems.Add(this.btnCancel);
			// 
			// btnSave
			// 
			this.btnSave.Text = "OK";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblType
			// 
			this.lblType.Location = new System.Drawing.Point(8, 8);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(70, 20);
			this.lblType.Text = "Search:";
			// 
			// cboType
			// 
			this.cboType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboType.Location = new System.Drawing.Point(80, 6);
			this.cboType.Name = "cboType";
			this.cboType.Size = new System.Drawing.Size(152, 22);
			this.cboType.TabIndex = 0;
			this.cboType.SelectedIndexChanged += new System.EventHandler(this.cboType_SelectedIndexChanged);
			// 
			// lblKeyword
			// 
			this.lblKeyword.Location = new System.Drawing.Point(8, 36);
			this.lblKeyword.Name = "lblKeyword";
			this.lblKeyword.Size = new System.Drawing.Size(70, 20);
			this.lblKeyword.Text = "Keyword:";
			// 
			// txtKeyword
			// 
			this.txtKeyword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtKeyword.Location = new System.Drawing.Point(80, 34);
			this.txtKeyword.MaxLength = 100;
			this.txtKeyword.Name = "txtKeyword";
			this.txtKeyword.Size = new System.Drawing.Size(152, 21);
			this.txtKeyword.TabIndex = 1;
			this.txtKeyword.GotFocus += new System.EventHandler(this.txtKeyword_GotFocus);
			this.txtKeyword.LostFocus += new System.EventHandler(this.txtKeyword_LostFocus);
			// 
			// btnSearch
			// 
			this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSearch.Location = new System.Drawing.Point(122, 60);
			this.btnSearch.Name = "btnSearch";
			// 22 high: Mono draws no text on a button under 22 pixels with its default font.
			this.btnSearch.Size = new System.Drawing.Size(110, 22);
			this.btnSearch.TabIndex = 2;
			this.btnSearch.Text = "Search";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// lvwFeeds
			// 
			this.lvwFeeds.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvwFeeds.CheckBoxes = true;
			this.lvwFeeds.Columns.Add(this.colFeedTitle);
			this.lvwFeeds.Columns.Add(this.colFeedUrl);
			this.lvwFeeds.FullRowSelect = true;
			this.lvwFeeds.Location = new System.Drawing.Point(8, 88);
			this.lvwFeeds.Name = "lvwFeeds";
			this.lvwFeeds.Size = new System.Drawing.Size(224, 172);
			this.lvwFeeds.TabIndex = 3;
			this.lvwFeeds.View = System.Windows.Forms.View.Details;
			// 
			// colFeedTitle
			// 
			this.colFeedTitle.Text = "Feed";
			this.colFeedTitle.Width = 150;
			// 
			// colFeedUrl
			// 
			this.colFeedUrl.Text = "Url";
			this.colFeedUrl.Width = 250;
			// 
			// FindFeedsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lvwFeeds);
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.txtKeyword);
			this.Controls.Add(this.lblKeyword);
			this.Controls.Add(this.cboType);
			this.Controls.Add(this.lblType);
			this.Menu = this.mainMenu;
			this.Name = "FindFeedsForm";
			this.Text = "Find feeds";
			this.ResumeLayout(false);

		}
		#endregion

		#region UI Logic (Private methods)
		private void UpdateUIText()
		{
			// The localized texts replace the designer's English ones. The combo gets its items
			// only here.
			this.Text = UILogic.Text.Show("findTitle");
			this.btnSave.Text = UILogic.Text.Show("genOK");
			this.btnCancel.Text = UILogic.Text.Show("genCancel");
			this.lblType.Text = UILogic.Text.Show("findType");
			// Items in the order of WebServiceFindFeedsType, which starts at 1.
			this.cboType.Items.Add(UILogic.Text.Show("findTypeLatestAdded"));
			this.cboType.Items.Add(UILogic.Text.Show("findTypeKeyword"));
			this.cboType.Items.Add(UILogic.Text.Show("findTypeSinceId"));
			this.cboType.Items.Add(UILogic.Text.Show("findTypeMostPopular"));
			this.lblKeyword.Text = UILogic.Text.Show("findKeyword");
			this.btnSearch.Text = UILogic.Text.Show("findSearch");
			this.colFeedTitle.Text = UILogic.Text.Show("prefColFeedTitle");
			this.colFeedUrl.Text = UILogic.Text.Show("prefColFeedUrl");
		}

		/// <summary>
		/// Adds each ticked feed that is not registered yet to the "Pocket" category, then saves.
		/// </summary>
		private void SaveFeeds()
		{
			const string CategoryName = "Pocket";
			// The category is looked up by name, so repeated saves reuse one "Pocket" category
			// instead of creating another each time.
			Category category = Logic.GetCategory(CategoryName, NewsListView.PersonalList);
			if(category == null)
			{
				category = new Category();
				category.Name = CategoryName;
				// AddCategory returns the object with its new ID, which each added feed uses as
				// IdCategory below.
				category = Logic.AddCategory(category, NewsListView.PersonalList);
			}

			foreach(ListViewItem lvwItem in this.lvwFeeds.Items)
			{
				Feed foundFeed = (Feed)lvwItem.Tag;
				// A feed whose URL is already registered is skipped even when ticked, so saving
				// the same results twice adds nothing. The URL comparison is exact.
				if(lvwItem.Checked && Logic.GetFeed(foundFeed.Url, NewsListView.PersonalList) == null)
				{
					// Only the title, the two URLs and the category go into the new feed. AddFeed
					// then gives it a local ID.
					Feed feed = new Feed();
					feed.Title = foundFeed.Title;
					feed.Url = foundFeed.Url;
					feed.SiteUrl = foundFeed.SiteUrl;
					feed.IdCategory = category.ID;
					Logic.AddFeed(feed, NewsListView.PersonalList);
					Logic.AddDebugLog("Added feed " + feed.Url, "FindFeeds", LogType.Info);
				}
			}

			// Both saves are needed: this one writes the UI settings, and Logic's writes
			// settings.xml and store.xml.
			UILogic.SaveSettingsToDisk();
			Logic.SaveSettingsToDisk();
		}
		#endregion

		#region Web service Logic (Private methods)
		private void FindFeedsCompleted(bool callSuccess, ResponseFindFeeds response)
		{
			// The completion may be raised off the UI thread.
			if(this.InvokeRequired)
			{
				// Invoke blocks the calling thread until this same method has run again on the UI
				// thread.
				this.Invoke(new FindFeedsCompletedDelegate(FindFeedsCompleted), new object[] { callSuccess, response });
				return;
			}

			// Re-enabled before the error checks, so a failed or empty search can be tried again.
			this.btnSearch.Enabled = true;

			// When the call failed, the response is not read: the || stops before ErrorCode.
			if(!callSuccess || response.ErrorCode != WebServiceErrorCode.NoError)
			{
				MessageBox.Show(UILogic.Text.Show("genWebServiceCallError"), UILogic.Text.Show("genError"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				Logic.AddDebugLog("Error while trying to find feeds", "FindFeeds", LogType.Error);
				return;
			}

			if(response.FeedList == null || response.FeedList.Count == 0)
			{
				MessageBox.Show(UILogic.Text.Show("findNoFeed"), UILogic.Text.Show("findTitle"));
				return;
			}

			foreach(Feed feed in response.FeedList.AllValues)
			{
				ListViewItem lvwItem = new ListViewItem(feed.Title);
				lvwItem.SubItems.Add(feed.Url);
				lvwItem.Tag = feed;
				this.lvwFeeds.Items.Add(lvwItem);

				// Keeps the highest ID seen. For example, with 40 stored and replies 41, 45 and
				// 43, it becomes 45. It reaches disk with the next settings save, such as the one
				// made by OK.
				if(_SearchType == WebServiceFindFeedsType.LatestAddedSinceId && feed.ID > Logic.Settings.LastFeedIdReceived)
				{
					Logic.Settings.LastFeedIdReceived = feed.ID;
				}
			}
		}
		#endregion

		#region UI Events (Private methods)

		#region Menu Events

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			Logic.AddDebugLog("'Save' button clicked", "FindFeeds", LogType.Info);
			SaveFeeds();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Logic.AddDebugLog("'Close' button clicked", "FindFeeds", LogType.Info);
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// Index 0 maps to enum value 1, and so on, matching the item order set in
			// UpdateUIText.
			_SearchType = (WebServiceFindFeedsType)(this.cboType.SelectedIndex + 1);
			string keyword = this.txtKeyword.Text.Trim();
			// Only a keyword search needs a keyword; a keyword of spaces only counts as empty
			// after Trim.
			if(_SearchType == WebServiceFindFeedsType.SearchByKeyword && keyword == "")
			{
				MessageBox.Show(UILogic.Text.Show("findErrorKeyword"), UILogic.Text.Show("genError"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}

			// Re-enabled by FindFeedsCompleted, so only one search is in flight.
			this.btnSearch.Enabled = false;
			// Cleared before the request so that the results of an earlier search do not mix with
			// the new ones.
			this.lvwFeeds.Items.Clear();

			WebServicesLogic ws = new WebServicesLogic();
			ws.FindFeedsCompleted += new FindFeedsEventHandler(this.FindFeedsCompleted);
			// Only the since-ID search sends the stored last ID; every other search type sends 0.
			ws.FindFeeds(_SearchType, keyword, (_SearchType == WebServiceFindFeedsType.LatestAddedSinceId) ? Logic.Settings.LastFeedIdReceived : 0);
		}

		private void cboType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The keyword box is enabled only for the keyword search.
			this.txtKeyword.Enabled = (this.cboType.SelectedIndex + 1 == (int)WebServiceFindFeedsType.SearchByKeyword);
		}

		private void txtKeyword_GotFocus(object sender, System.EventArgs e)
		{
			// The soft input panel is shown only while the keyword box has focus.
			this.inputPanel.Enabled = true;
		}

		private void txtKeyword_LostFocus(object sender, System.EventArgs e)
		{
			this.inputPanel.Enabled = false;
		}

		#endregion

		#region Delegate
		private delegate void FindFeedsCompletedDelegate(bool callSuccess, ResponseFindFeeds response);
		#endregion
	}
}
