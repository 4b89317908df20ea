/*
 * Runs the main window as the program would, loading settings and store from the tests' data
 * folder, and drives it through its private fields and methods. Start builds and saves a small
 * store before the window opens, then looks the items up again from the reloaded store. The news
 * selection is a static field, set directly instead of by clicking. The first-run test answers the
 * language dialog from a timer while the window is being constructed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BeldeRia.NI3.Pocket.Client;
using BeldeRia.NI3.Pocket.Objects;
using Xunit;

namespace BeldeRia.NI3.Pocket.Tests
{
    /// <summary>
    /// First run, reading, filtering, marking and deleting news through the main window, started as
    /// the program starts it.
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// Static is included because the selected-news id is a static field, set with a null
        /// target.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        private static object Field(object form, string name)
        {
            return form.GetType().GetField(name, Private).GetValue(form);
        }

        /// <summary>
        /// Arguments are passed as given, so event handlers need an explicit null sender and
        /// EventArgs.
        /// </summary>
        private static void Call(object form, string name, params object[] args)
        {
            form.GetType().GetMethod(name, Private).Invoke(form, args);
        }

        private static void Select(MainForm form, News news)
        {
            form.GetType().GetField("_SelectedIdNews", Private).SetValue(null, news.ID);
        }

        /// <summary>
        /// A saved store with one feed and two items, the second one read; no refresh, update check
        /// or splash at start.
        /// </summary>
        private static MainForm Start(out News unread, out News read)
        {
            LogicTests.Reset();
            // These switches are saved to disk below because the window loads its settings from
            // there when it starts.
            Logic.Settings.FirstTimeRun = false;
            UILogic.Settings.RefreshFeedsOnStartup = false;
            UILogic.Settings.AutoCheckUpdate = false;
            UILogic.Settings.ShowSplashOnStartup = false;
            Feed feed = new Feed();
            feed.Title = "Local";
            feed = Logic.AddFeed(feed, NewsListView.PersonalList);
            unread = LogicTests.AddNews(feed.ID, "Unread", "http://127.0.0.1/1");
            unread.Content = "<b>Body</b>";
            read = LogicTests.AddNews(feed.ID, "Read", "http://127.0.0.1/2");
            read.IsNew = false;
            UILogic.SaveSettingsToDisk();
            Logic.SaveSettingsToDisk();
            MainForm form = new MainForm();
            form.Show();
            // The window read the saved store again: its items are the ones to look at.
            unread = Logic.GetNews(unread.ID, NewsListView.NI3Pocket);
            read = Logic.GetNews(read.ID, NewsListView.NI3Pocket);
            return form;
        }

        [Fact]
        public void FirstRunAsksTheLanguageImportsTheDefaultFeedsAndSaves()
        {
            string path = LogicTests.Reset();
            // Nothing else in this test pumps messages, so the language dialog runs its own loop
            // during MainForm's construction; the timer ticks inside it, picks French, clicks OK
            // and stops itself.
            Timer answer = new Timer();
            answer.Interval = 100;
            answer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open is LanguageForm)
                    {
                        ((RadioButton)Field(open, "optFrench")).Checked = true;
                        Call(open, "btnOK_Click", null, EventArgs.Empty);
                        answer.Stop();
                        return;
                    }
                }
            };
            answer.Start();
            // Saved before the window starts, so it neither refreshes nor checks for updates; the
            // splash stays on and is closed below.
            UILogic.Settings.RefreshFeedsOnStartup = false;
            UILogic.Settings.AutoCheckUpdate = false;
            UILogic.SaveSettingsToDisk();

            using (MainForm form = new MainForm())
            {
                Assert.Equal(AppLanguage.French, UILogic.Settings.Language);
                // French was chosen, so the French default feeds were imported and the tab
                // captions are in French.
                Assert.Equal("http://www.product-site.example/news_fr.xml", Logic.GetFeedList(NewsListView.NI3Pocket)[0].Url);
                Assert.Equal("Nouvelles", ((TabPage)Field(form, "tabNewsList")).Text);
                Form splash = null;
                foreach (Form open in Application.OpenForms) if (open is SplashForm) splash = open;
                Assert.NotNull(splash);
                splash.Close();
            }
            // The folder's files are listed in the failure message to show what was written
            // instead.
            Assert.True(File.Exists(path + "settings.xml"), string.Join(",", Directory.GetFiles(path)));
            Assert.Contains("<FirstTimeRun>false</FirstTimeRun>", File.ReadAllText(path + "settings.xml"));
            Assert.Contains("news_fr.xml", File.ReadAllText(path + "store.xml"));
        }

        [Fact]
        public void ReadingANewsItemShowsItsDescriptionAndMarksItRead()
        {
            News unread, read;
            using (MainForm form = Start(out unread, out read))
            {
                ListView list = (ListView)Field(form, "lvwNewsList");
                // Read comes before Unread in the list, and the unread row is drawn in blue.
                Assert.Equal(new object[] { "Read", "Unread" }, new object[] { list.Items[0].Text, list.Items[1].Text });
                Assert.Equal(System.Drawing.Color.Blue, list.Items[1].ForeColor);

                Select(form, unread);
                ((TabControl)Field(form, "tabControl")).SelectedIndex = 1;
                Assert.Equal("Unread", ((Label)Field(form, "lblNewsTitle")).Text);
                Assert.Equal("Local", ((LinkLabel)Field(form, "lblNewsSource")).Text);
                string page = File.ReadAllText(Client.Helper.GetProductApplicationDataPath() + "desc.html");
                Assert.Contains("<b>Body</b>", page);
                // The feed's HTML is shown as an Internet page that runs no script.
                Assert.StartsWith("<!-- saved from url=(0014)about:internet -->", page);
                Assert.Contains("script-src 'none'", page);
                // Showing the item marks it read and its row turns black.
                Assert.False(unread.IsNew);
                Assert.Equal(System.Drawing.Color.Black, list.Items[1].ForeColor);

                // The Read button hands the link to the browser registered for HTTP.
                string browser = Path.GetTempPath() + "ni3p-test-browser.exe";
                File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" > " + browser + ".txt\n");
                System.Diagnostics.Process.Start("chmod", "+x " + browser).WaitForExit();
                // An old output file is removed so the wait below cannot succeed on an earlier
                // run's result.
                File.Delete(browser + ".txt");
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@"HTTP\shell\open\command"))
                {
                    key.SetValue(null, "\"" + browser + "\" \"%1\"");
                }
                Call(form, "btnReadNews_Click", null, EventArgs.Empty);
                // Waits up to 10 seconds for the script to write the link.
                for (DateTime limit = DateTime.Now.AddSeconds(10); !File.Exists(browser + ".txt") && DateTime.Now < limit; ) System.Threading.Thread.Sleep(100);
                Assert.Equal("http://127.0.0.1/1", File.ReadAllText(browser + ".txt").Trim());
            }
        }

        [Fact]
        public void FilterMarkAllAndDeleteWorkOnTheListAndTheStore()
        {
            News unread, read;
            using (MainForm form = Start(out unread, out read))
            {
                ListView list = (ListView)Field(form, "lvwNewsList");
                // The unread filter leaves one row; removing the filter shows both again.
                Call(form, "ChangeNewsFilterType", NewsFilterType.ShowUnread);
                Assert.Equal(1, list.Items.Count);
                Call(form, "ChangeNewsFilterType", NewsFilterType.NoFilter);
                Assert.Equal(2, list.Items.Count);

                // Marking all read also saves the store, so no item is saved as new.
                Call(form, "MarkAllNewsAsRead");
                Assert.False(unread.IsNew);
                Assert.DoesNotContain("<IsNew>true", File.ReadAllText(Client.Helper.GetProductApplicationDataPath() + "store.xml"));

                Select(form, read);
                // Deleting the selected item removes it from the store and its row from the list.
                Call(form, "DeleteSelectedNews");
                Assert.Null(Logic.GetNews(read.ID, NewsListView.NI3Pocket));
                Assert.Equal(1, list.Items.Count);

                Call(form, "DeleteAllNews");
                Assert.Equal(0, list.Items.Count);
                Assert.Equal(0, Logic.GetNewsList(NewsListView.NI3Pocket).Count);
            }
        }
    }
}
