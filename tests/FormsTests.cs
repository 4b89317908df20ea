/*
 * Drives the feed dialog and the preferences dialog without a user, calling their private handlers
 * and reading their private controls through reflection. Each test gets its own temporary folder
 * of fixture files, served by a local StubServer, and starts from the program state
 * LogicTests.Reset builds. A window timer closes each message box the forms raise and records its
 * text in _Shown, so the tests can assert which errors appeared and in what order. Handlers that
 * start background work are followed by message pumping so the timer and the form's completion
 * code can run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BeldeRia.NI3.Pocket.Client;
using BeldeRia.NI3.Pocket.Objects;
using Xunit;

namespace BeldeRia.NI3.Pocket.Tests
{
    /// <summary>
    /// The feed window and the preferences window, message boxes answered by a timer.
    /// </summary>
    public class FormsTests : IDisposable
    {
        /// <summary>
        /// Matches the forms' private instance fields and handlers, which the tests read and invoke
        /// directly.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// xUnit creates a new instance per test, so the GUID gives every test its own fixture
        /// folder.
        /// </summary>
        private readonly string _Site = Path.Combine(Path.GetTempPath(), "ni3p-forms-" + Guid.NewGuid().ToString("N"));
        private readonly StubServer _Server;
        /// <summary>
        /// Message texts in the order they were answered; the list grows over a whole test, so
        /// _Shown[3] is the fourth box of that test.
        /// </summary>
        private readonly List<string> _Shown = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread only while messages are pumped, which a
        /// modal message box does with its own loop, so a box can be answered while the test's call
        /// is still blocked in it.
        /// </summary>
        private readonly Timer _Answer = new Timer();

        public FormsTests()
        {
            Directory.CreateDirectory(_Site);
            // A minimal valid RSS channel whose title, Local feed, becomes the name the dialog
            // proposes.
            File.WriteAllText(Path.Combine(_Site, "rss.xml"), "<rss version=\"2.0\"><channel><title>Local feed</title>"
                + "<link>http://127.0.0.1/</link><item><title>One</title></item></channel></rss>");
            // Served text that is not XML, for the incorrect-XML error.
            File.WriteAllText(Path.Combine(_Site, "page.txt"), "not xml <");
            _Server = new StubServer(_Site);
            // Every test starts from first-run settings and an empty store in the tests' data
            // folder.
            LogicTests.Reset();

            // Each message box is answered Yes (or OK) and its text kept.
            _Answer.Interval = 100;
            _Answer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    // The message box window is matched by its type name and its text is read from
                    // a private field, both through reflection.
                    if (open.GetType().Name == "MessageBoxForm")
                    {
                        _Shown.Add((string)open.GetType().GetField("msgbox_text", Private).GetValue(open));
                        open.DialogResult = DialogResult.Yes;
                        // Only one box is handled per tick; a box opened right after waits for the
                        // next tick, 100 ms later.
                        return;
                    }
                }
            };
            _Answer.Start();
        }

        public void Dispose()
        {
            // The timer is stopped first so no tick runs during teardown, and the server is closed
            // before the folder it serves is deleted.
            _Answer.Dispose();
            _Server.Dispose();
            Directory.Delete(_Site, true);
        }

        /// <summary>
        /// Reads a private field by name; a misspelt name makes GetField return null and the call
        /// throw NullReferenceException.
        /// </summary>
        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, Private).GetValue(form);
        }

        private static void Call(object form, string name)
        {
            // Invokes an event handler as a click would, with a null sender and empty event
            // arguments.
            form.GetType().GetMethod(name, Private).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Types the URL, clicks Verify and waits for the parse (or the message box) to end.
        /// </summary>
        private static void Verify(FeedForm form, string url)
        {
            Field<TextBox>(form, "txtUrl").Text = url;
            Call(form, "btnStep1_Click");
            // The loop ends once btnStep1 is enabled again or after 20 seconds, with
            // Application.DoEvents letting the message-box timer and the form's completion code
            // run meanwhile; if the button never became disabled the loop does not run at all.
            for (DateTime limit = DateTime.Now.AddSeconds(20); !Field<Button>(form, "btnStep1").Enabled && DateTime.Now < limit; )
            {
                Application.DoEvents();
            }
        }

        private string Local(string file)
        {
            return "http://127.0.0.1:" + _Server.Port + "/" + file;
        }

        [Fact]
        public void AddAFeedVerifiesItAndStoresItInThePocketCategory()
        {
            // The clipboard holds a URL before the dialog opens, and the assertion below shows the
            // dialog pre-fills txtUrl from it.
            Clipboard.SetText(Local("rss.xml"));
            FeedForm form = new FeedForm();
            form.Show();
            Assert.Equal(Local("rss.xml"), Field<TextBox>(form, "txtUrl").Text);

            Verify(form, Local("missing.xml"));
            Verify(form, Local("page.txt"));
            // After failed verifications the second step and Save stay disabled.
            Assert.False(Field<Panel>(form, "grpStep2").Enabled);
            Assert.False(Field<MenuItem>(form, "btnSave").Enabled);
            // Blanks only: no address at all.
            Verify(form, "        ");
            // Three failures give three boxes in order: missing file, bad XML, then the blank
            // address, which reports the same content error as the missing file.
            Assert.Equal(new string[] { UILogic.Text.Show("feedErrorGettingContent"), UILogic.Text.Show("feedErrorIncorrectXml"), UILogic.Text.Show("feedErrorGettingContent") }, _Shown.ToArray());

            // A good feed fills txtName from the channel title; saving closes the dialog with OK
            // and stores the feed in the Pocket category.
            Verify(form, Local("rss.xml"));
            Assert.Equal("Local feed", Field<TextBox>(form, "txtName").Text);
            Call(form, "btnSave_Click");
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Feed feed = Logic.GetFeed(Local("rss.xml"), NewsListView.NI3Pocket);
            Assert.Equal(Logic.GetCategory("Pocket", NewsListView.NI3Pocket).ID, feed.IdCategory);

            // A second dialog verifying the same URL gets the already-exists message as the fourth
            // box of this test.
            form = new FeedForm();
            form.Show();
            Verify(form, Local("rss.xml"));
            Assert.Equal(UILogic.Text.Show("feedErrorAlreadyExist"), _Shown[3]);
            // An https address is looked up as it is.
            feed = new Feed();
            feed.Url = "https://127.0.0.1/secure.xml";
            Logic.AddFeed(feed, NewsListView.NI3Pocket);
            // The https feed was added straight to the store, and verifying that exact address
            // finds it, giving the fifth box.
            Verify(form, feed.Url);
            Assert.Equal(UILogic.Text.Show("feedErrorAlreadyExist"), _Shown[4]);
            Call(form, "btnCancel_Click");
        }

        [Fact]
        public void EditAndDeleteAFeedFromThePreferences()
        {
            Feed feed = new Feed();
            feed.Title = "Old name";
            feed.Url = Local("rss.xml");
            feed = Logic.AddFeed(feed, NewsListView.PersonalList);
            LogicTests.AddNews(feed.ID, "One", "");

            FeedForm edit = new FeedForm(feed.ID);
            edit.Show();
            Field<TextBox>(edit, "txtName").Text = "New name";
            Call(edit, "btnSave_Click");
            Assert.Equal("New name", Logic.GetFeed(feed.ID, NewsListView.NI3Pocket).Title);

            PreferencesForm preferences = new PreferencesForm(PreferencesWindowTab.Feeds);
            Assert.Equal(1, Field<TabControl>(preferences, "tabControl").SelectedIndex);
            Assert.Equal("New name", Field<ListView>(preferences, "lvwFeeds").Items[0].Text);
            preferences.GetType().GetField("_SelectedIdFeed", Private).SetValue(preferences, feed.ID);
            Call(preferences, "mnuFeedsDelete_Click");
            Assert.Null(Logic.GetFeed(feed.ID, NewsListView.NI3Pocket));
            Assert.Equal(0, Logic.GetNewsList(NewsListView.NI3Pocket).Count);
            Assert.Equal(0, Field<ListView>(preferences, "lvwFeeds").Items.Count);
        }

        [Fact]
        public void PreferencesApplyOnOkOnlyWithAnExistingDownloadsFolder()
        {
            for (int i = 0; i < 60; i++) LogicTests.AddNews(1, "News " + i, "");

            PreferencesForm form = new PreferencesForm(PreferencesWindowTab.General);
            form.Show();
            Field<ComboBox>(form, "cboLanguage").SelectedIndex = 1;
            Field<DomainUpDown>(form, "txtNewsListMaxItems").SelectedIndex = 9;
            Field<TextBox>(form, "txtDownloadsDir").Text = "/no/such/folder";
            Call(form, "btnSave_Click");
            Assert.Equal(new string[] { UILogic.Text.Show("prefErrorDownloadsDir") }, _Shown.ToArray());
            Assert.Equal(2, Field<TabControl>(form, "tabControl").SelectedIndex);
            Assert.Equal(AppLanguage.English, UILogic.Settings.Language);

            Field<TextBox>(form, "txtDownloadsDir").Text = _Site;
            Call(form, "btnSave_Click");
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal("Annuler", UILogic.Text.Show("genCancel"));
            Assert.Equal(50, Logic.GetNewsList(NewsListView.NI3Pocket).Count);
            Assert.Equal("News 59", Logic.GetNewsList(NewsListView.NI3Pocket)[49].Title);
            Assert.Contains("<NewsListMaxItems>50</NewsListMaxItems>", File.ReadAllText(Client.Helper.GetProductApplicationDataPath() + "settings.xml"));

            form = new PreferencesForm(PreferencesWindowTab.General);
            form.Show();
            Field<ComboBox>(form, "cboLanguage").SelectedIndex = 0;
            Call(form, "btnCancel_Click");
            Assert.Equal(AppLanguage.French, UILogic.Settings.Language);
        }
    }
}
