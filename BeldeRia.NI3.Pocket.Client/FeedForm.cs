/*
 * A Windows CE dialog that adds a feed to the favorite news list or edits one already there. Given
 * a positive id, the constructor loads that feed into the boxes; otherwise it seeds the URL from
 * the clipboard and locks the name step and Save. Verify starts an asynchronous parse, and its
 * callback, run on the UI thread, either shows an error or keeps the parsed feed in _Feed and
 * unlocks the name step. Any close except Cancel saves through SaveSettings when Save is enabled,
 * and DialogResult tells the caller whether that save succeeded.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using BeldeRia.NI3.Pocket.Objects;

namespace BeldeRia.NI3.Pocket.Client {
    public partial class FeedForm : Form {
        /// <summary>
        /// Set only in edit mode, from the category of the loaded feed.
        /// </summary>
        public int SelectedCategoryId;
        /// <summary>
        /// Null in add mode until a parse succeeds; SaveFeed reads ID, Url and SiteUrl from it, and
        /// Save is enabled only after it has been set.
        /// </summary>
        private Feed _Feed;
        /// <summary>
        /// Set only by Cancel; the Closing handler reads it to skip saving.
        /// </summary>
        private bool _CloseWindowWithoutSaving;
        
        /// <summary>
        /// Chains with id 0, so the window opens in add mode.
        /// </summary>
        public FeedForm()
            : this(0) {
        }

        public FeedForm(int idFeed) {
            Logic.AddDebugLog("Opening Feed window", "Feed", LogType.Info);
            InitializeComponent();

            // An id of 0 or below leaves _Feed null, which every later step treats as add mode.
            if (idFeed > 0) {
                _Feed = Logic.GetFeed(idFeed, NewsListView.FavoriteNews);
                SelectedCategoryId = _Feed.IdCategory;
            }
            // Must run after _Feed is set, because it picks the add or edit title from whether
            // _Feed is null.
            UpdateUIText();

            // Prepare window to new or edit feed
            if (_Feed == null) PrepareNewFeed();
            else {
                // Assigning the URL fires txtUrl_TextChanged, which locks the name step and Save,
                // so they are unlocked only after both boxes are filled.
                txtUrl.Text = _Feed.Url;
                txtName.Text = _Feed.Title;
                grpStep2.Enabled = true;
                btnSave.Enabled = true;
            }
        }

        private void UpdateUIText() {
            if (_Feed == null) this.Text = UILogic.Text.Show("feedTitleAdd");
            else this.Text = UILogic.Text.Show("feedTitleEdit");

            lblInfo.Text = UILogic.Text.Show("feedInfo");
            mnuEditCopy.Text = UILogic.Text.Show("genCopy");
            mnuEditPaste.Text = UILogic.Text.Show("genPaste");
            lblUrl.Text = UILogic.Text.Show("feedUrl");
            btnStep1.Text = UILogic.Text.Show("feedBtnStep1");

            lblName.Text = UILogic.Text.Show("feedName");

            btnSave.Text = UILogic.Text.Show("genOK");
            btnCancel.Text = UILogic.Text.Show("genCancel");

            Logic.AddDebugLog("Updated UI text using language '" + UILogic.Settings.Language + "'", "Feed", LogType.Info);
        }

        private void PrepareNewFeed() {
            // Try to grab url from clipboard
            if (Clipboard.GetDataObject() != null && Clipboard.GetDataObject().GetDataPresent(DataFormats.Text)) {
                string url = Clipboard.GetDataObject().GetData(DataFormats.Text).ToString();
                if (url.Length > 7 && url.Substring(0, 7) == "http://") txtUrl.Text = url;
            }
            
            // Clean things up
            if (txtUrl.Text == "") txtUrl.Text = "http://";
            // Locked until Verify succeeds, so no unverified URL can be saved.
            grpStep2.Enabled = false;
            btnSave.Enabled = false;
        }

        /// <summary>
        /// Same signature as CompleteParseFeed, so Invoke can call that method again on the UI
        /// thread.
        /// </summary>
        private delegate void CompleteParseFeedDelegate(bool callSuccess, ResponseParserGetContent response);

        /// <summary>
        /// Subscribed to the parser's GetContentCompleted event, so it may run on a worker thread.
        /// </summary>
        private void CompleteParseFeed(bool callSuccess, ResponseParserGetContent response) {
            // The window was closed before the answer came: there is nothing left to show it in.
            if (!this.IsHandleCreated) return;
            // Need for thread safe in .NET framework
            if (this.InvokeRequired) {
                // Add delegate and recall method
                this.Invoke(new CompleteParseFeedDelegate(CompleteParseFeed), new object[] { callSuccess, response });
                return;
            }

            // Re-enabled on every outcome, so the user can correct the URL and verify again.
            btnStep1.Enabled = true;

            switch (response.Parser.LastErrorCode) {
                // Both a bad URL and a failed download get the same message.
                case ParserErrorCode.InvalidUrl:
                case ParserErrorCode.ErrorGettingContent:
                    MessageBox.Show(UILogic.Text.Show("feedErrorGettingContent"), UILogic.Text.Show("genError"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    break;
                case ParserErrorCode.ErrorLoadingXml:
                    MessageBox.Show(UILogic.Text.Show("feedErrorIncorrectXml"), UILogic.Text.Show("genError"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    break;
                case ParserErrorCode.UnsupportedXmlFormat:
                    MessageBox.Show(UILogic.Text.Show("feedErrorUnsupportedFormat"), UILogic.Text.Show("genError"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    break;
                // Only NoError is left, and with it a parsed feed: Save is enabled. SaveFeed later
                // copies ID, Url and SiteUrl from the feed stored here.
                default:
                    grpStep2.Enabled = true;
                    btnSave.Enabled = true;
                    // Setting the name fires txtName_TextChanged, which sets Save to whether the
                    // title is non-blank, so a feed with an empty title leaves Save off until a
                    // name is typed.
                    txtName.Text = response.Parser.Feed.Title;
                    _Feed = response.Parser.Feed;
                    break;
            }
        }

        /// <summary>
        /// Returns true only when SaveFeed and both disk saves finish without throwing; any
        /// exception is logged and gives false, and steps that had already run are not undone.
        /// </summary>
        private bool SaveSettings() {
            bool saved = false;
            try {
                SaveFeed();
                UILogic.SaveSettingsToDisk();
                Logic.SaveSettingsToDisk();
                saved = true;
            } catch (Exception e) {
                Logic.AddDebugLog("Error while trying save settings while adding feed: " + e.Message, "Feed", LogType.Error);
            }
            return saved;
        }

        /// <summary>
        /// Builds a new Feed from the verified one plus the typed name, so only the title comes
        /// from the text box.
        /// </summary>
        private void SaveFeed() {
            Feed feed = new Feed();

            // We always store fed to Pocket category
            Category category;
            const string CategoryName = "Pocket";
            // The category is created the first time a feed is saved and looked up on later saves.
            category = Logic.GetCategory(CategoryName, NewsListView.FavoriteNews);
            if (category == null) {
                category = new Category();
                category.Name = CategoryName;
                category = Logic.AddCategory(category, NewsListView.FavoriteNews);
            }

            feed.ID = _Feed.ID;
            feed.Title = txtName.Text;
            feed.Url = _Feed.Url;
            feed.SiteUrl = _Feed.SiteUrl;
            feed.IdCategory = category.ID;
            // ID 0 marks a feed not yet stored, so it is added; a loaded feed keeps its id and is
            // updated.
            if (_Feed.ID == 0) {
                _Feed = Logic.AddFeed(feed, NewsListView.FavoriteNews);
            } else {
                _Feed = Logic.UpdateFeed(feed, NewsListView.FavoriteNews);
            }
            Logic.AddDebugLog("Added feed " + _Feed.Url, "Feed", LogType.Info);
        }

        /// <summary>
        /// The software keyboard is shown while either text box has focus and hidden when that box
        /// loses it.
        /// </summary>
        private void txtUrl_GotFocus(object sender, EventArgs e) {
            inputPanel.Enabled = true;
        }

        private void txtUrl_LostFocus(object sender, EventArgs e) {
            inputPanel.Enabled = false;
        }

        private void txtName_GotFocus(object sender, EventArgs e) {
            inputPanel.Enabled = true;
        }

        private void txtName_LostFocus(object sender, EventArgs e) {
            inputPanel.Enabled = false;
        }

        private void btnStep1_Click(object sender, EventArgs e) {
            // The URL is trimmed and passed through Helper.UrlWithoutMyRssCache before it is both
            // compared and parsed.
            string newUrl = Helper.UrlWithoutMyRssCache(txtUrl.Text.Trim());
            // The duplicate check is skipped when the URL still equals the edited feed's own, so
            // re-verifying an unchanged feed is not reported as already existing.
            if (_Feed == null || _Feed.Url != newUrl) {
                // Verify if the feed is already registered in NI3 Pocket
                if (Logic.GetFeed(newUrl, NewsListView.FavoriteNews) != null) {
                    MessageBox.Show(UILogic.Text.Show("feedErrorAlreadyExist"), UILogic.Text.Show("genError"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return;
                }
            }

            // Both stay off while the parse is pending; CompleteParseFeed turns Verify back on.
            btnStep1.Enabled = false;
            btnSave.Enabled = false;

            // Parse
            Parser parser = new Parser();
            parser.Url = newUrl;
            parser.GetContentCompleted += new GetContentEventHandler(CompleteParseFeed);
            parser.BeginGetContent();
        }

        /// <summary>
        /// Only closes the window; the save itself runs in FeedForm_Closing.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e) {
            Logic.AddDebugLog("'Save' button clicked", "Feed", LogType.Info);
            Close();
        }

        private void txtUrl_TextChanged(object sender, EventArgs e) {
            btnStep1.Enabled = txtUrl.Text.Length >= 8;
            grpStep2.Enabled = false;
            btnSave.Enabled = false;
        }

        private void FeedForm_Closing(object sender, CancelEventArgs e) {
            // Every close saves unless Cancel was used. An enabled Save means a verified URL and a
            // non-blank name. The window answers OK only when the save went through.
            if (!_CloseWindowWithoutSaving && btnSave.Enabled && SaveSettings()) {
                this.DialogResult = DialogResult.OK;
            } else this.DialogResult = DialogResult.Cancel;
            Logic.AddDebugLog("Form closed", "Feed", LogType.Info);
        }

        private void btnCancel_Click(object sender, EventArgs e) {
            Logic.AddDebugLog("'Close' button clicked", "Preferences", LogType.Info);
            // Set before Close so the Closing handler sees it and skips saving.
            _CloseWindowWithoutSaving = true;
            Close();
        }

        private void txtName_TextChanged(object sender, EventArgs e) {
            btnSave.Enabled = txtName.Text.Trim().Length > 0;
        }

        /// <summary>
        /// Copies only the selected part of the URL; mnuEdit_Popup disables this item when nothing
        /// is selected.
        /// </summary>
        private void mnuEditCopy_Click(object sender, EventArgs e) {
            Clipboard.SetDataObject(txtUrl.SelectedText);
        }

        /// <summary>
        /// Runs as the context menu opens, so both items reflect the current selection and
        /// clipboard.
        /// </summary>
        private void mnuEdit_Popup(object sender, EventArgs e) {
            bool pasteEnabled = false;

            // Check if the copy menu should be activate
            mnuEditCopy.Enabled = (txtUrl.SelectedText != "");
            // Check if the paste menu should be activate
            if (Clipboard.GetDataObject() != null && Clipboard.GetDataObject().GetDataPresent(DataFormats.Text)) pasteEnabled = true;
            mnuEditPaste.Enabled = pasteEnabled;
        }

        private void mnuEditPaste_Click(object sender, EventArgs e) {
            int cursorPosition = txtUrl.SelectionStart;
            string text = "";

            // remove the selected text
            if (txtUrl.SelectedText != "") txtUrl.Text = txtUrl.Text.Remove(cursorPosition, txtUrl.SelectionLength);

            // insert clipboard text at cursor
            text = Clipboard.GetDataObject().GetData(DataFormats.Text).ToString();
            // Each Text assignment here fires txtUrl_TextChanged, so pasting locks the name step
            // and Save until the URL is verified again.
            txtUrl.Text = txtUrl.Text.Insert(cursorPosition, text);

            // put the cursor at the end of the inserted text
            txtUrl.SelectionStart = cursorPosition + text.Length;
        }
    }
}
