/*
 * Checks the static Logic and UILogic state against the files they write in a data folder kept for
 * tests. Reset is the starting point for all four test classes: it replaces the settings, deletes
 * the data folder and loads again, so the program sees a first run; AddNews is the common way to
 * put an item in the store. The tests here cover saving and reloading settings and the store,
 * importing the default feeds, the store's rules for duplicate and surplus news, enclosure types,
 * the debug log and the translations.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using BeldeRia.NI3.Pocket.Client;
using BeldeRia.NI3.Pocket.Objects;
using Xunit;

namespace BeldeRia.NI3.Pocket.Tests
{
    /// <summary>
    /// First run, data kept across a restart, the debug log and the store's rules: Logic and UILogic
    /// on a data folder of their own.
    /// </summary>
    public class LogicTests
    {
        /// <summary>
        /// Starts the program's state afresh, as a first run, in a data folder for the tests.
        /// </summary>
        public static string Reset()
        {
            // A fresh AppSettings drops whatever an earlier test left in the static settings, and
            // the product name is set before the data path is asked for.
            Logic.Settings = new AppSettings();
            Logic.Settings.PRODUCT_NAME = "NI3P tests";
            string path = Client.Helper.GetProductApplicationDataPath();
            // Deleting the folder removes settings and store, so the loads below find nothing and
            // the state is a first run.
            if (Directory.Exists(path)) Directory.Delete(path, true);
            Logic.LoadSettingsFromDisk();
            UILogic.LoadSettingsFromDisk();
            // The returned path ends with a separator, as callers append file names straight to
            // it.
            return path;
        }

        /// <summary>
        /// Returns what the store returns, which for a duplicate is the item already there rather
        /// than the new object.
        /// </summary>
        public static News AddNews(int idFeed, string title, string link)
        {
            News news = new News();
            news.IdFeed = idFeed;
            news.Title = title;
            news.Link = link;
            return Logic.AddNews(news, NewsListView.Backup);
        }

        [Fact]
        public void SettingsStoreAndReadStateAreKeptAcrossARestart()
        {
            string path = Reset();
            Assert.True(Logic.Settings.FirstTimeRun);
            // A first run creates a 32-character Guid and a downloads folder that exists.
            Assert.Equal(32, Logic.Settings.Guid.Length);
            Assert.True(Directory.Exists(Logic.Settings.DownloadsDir));

            Feed feed = new Feed();
            feed.Url = "http://127.0.0.1/feed.xml";
            feed = Logic.AddFeed(feed, NewsListView.PersonalList);
            // Parsing is an in-progress status; the reload below must not bring it back.
            feed.Status = FeedStatus.Parsing;
            News news = AddNews(feed.ID, "T", "http://127.0.0.1/1");
            news.IsNew = false;
            news.EnclosureUrl = "http://127.0.0.1/a.mp3";
            Logic.AddDownload(news, NewsListView.NI3Pocket);
            Logic.Settings.FirstTimeRun = false;
            Logic.Settings.ProxyPassword = "secret";
            UILogic.Settings.Language = AppLanguage.French;
            Logic.SaveSettingsToDisk();
            UILogic.SaveSettingsToDisk();

            // The proxy password does not appear as plain text in settings.xml, yet it comes back
            // after the reload below, so it is kept there in another form.
            string saved = File.ReadAllText(path + "settings.xml");
            Assert.DoesNotContain("secret", saved);
            // The constants are not read back from disk.
            File.WriteAllText(path + "settings.xml", saved.Replace("<APP_VERSION>3.0b3<", "<APP_VERSION>9.9<"));

            // New settings objects act as a restart; the product name is set again so the same
            // folder is read.
            Logic.Settings = new AppSettings();
            Logic.Settings.PRODUCT_NAME = "NI3P tests";
            UILogic.Settings = new UISettings();
            Logic.LoadSettingsFromDisk();
            UILogic.LoadSettingsFromDisk();

            Assert.False(Logic.Settings.FirstTimeRun);
            Assert.Equal("secret", Logic.Settings.ProxyPassword);
            Assert.Equal("3.0b3", Logic.Settings.APP_VERSION);
            Assert.Equal(AppLanguage.French, UILogic.Settings.Language);
            Assert.Equal("http://127.0.0.1/feed.xml", Logic.GetFeed(feed.ID, NewsListView.NI3Pocket).Url);
            // A feed closed while parsing is queued again at the next refresh.
            Assert.NotEqual(FeedStatus.Parsing, Logic.GetFeed(feed.ID, NewsListView.NI3Pocket).Status);
            Assert.False(Logic.GetNews(news.ID, NewsListView.NI3Pocket).IsNew);
            Assert.Equal("a.mp3", Logic.GetDownloadList()[0].FileName);
        }

        [Fact]
        public void ImportFileAddsTheDefaultFeedsOnce()
        {
            Reset();
            // Importing the English default file twice still leaves one feed, and a missing file
            // returns false instead of throwing.
            Assert.True(Logic.ImportFile(Logic.Settings.FILE_CONFIG_EN));
            Assert.True(Logic.ImportFile(Logic.Settings.FILE_CONFIG_EN));
            Assert.False(Logic.ImportFile("missing.nix"));

            Assert.Equal(1, Logic.GetFeedList(NewsListView.PersonalList).Count);
            Feed feed = Logic.GetFeedList(NewsListView.PersonalList)[0];
            Assert.Equal("http://www.product-site.example/news_en.xml", feed.Url);
            Assert.Equal(Logic.GetCategory("Pocket", NewsListView.PersonalList).ID, feed.IdCategory);
        }

        [Fact]
        public void NewsAreStoredOncePerFeedTrimmedOldestFirstAndGoWithTheirFeed()
        {
            Reset();
            // Duplicates are judged by feed and link: the same link in feed 1 returns first, while
            // the same link in feed 2 is a new item. Without a link the title decides, so a second
            // No link returns untitled. The store then holds four items: first, feed 2's copy,
            // untitled and B.
            News first = AddNews(1, "A", "http://127.0.0.1/a");
            Assert.Same(first, AddNews(1, "A again", "http://127.0.0.1/a"));
            Assert.NotSame(first, AddNews(2, "A", "http://127.0.0.1/a"));
            News untitled = AddNews(1, "No link", "");
            Assert.Same(untitled, AddNews(1, "No link", ""));
            AddNews(1, "B", "http://127.0.0.1/b");
            Assert.Equal(4, Logic.GetNewsList(NewsListView.NI3Pocket).Count);

            // Trimming to 3 removes the oldest item, first, and leaves three.
            Logic.VerifyNewsListLength(NewsListView.PersonalList, 3);
            Assert.Null(Logic.GetNews(first.ID, NewsListView.NI3Pocket));
            Assert.Equal(3, Logic.GetNewsList(NewsListView.NI3Pocket).Count);

            // Deleting feed 1 takes untitled and B with it, so only feed 2's item remains.
            Logic.DeleteFeed(1, NewsListView.PersonalList);
            Assert.Equal(1, Logic.GetNewsList(NewsListView.NI3Pocket).Count);
            Assert.Equal(2, Logic.GetNewsList(NewsListView.NI3Pocket)[0].IdFeed);
        }

        [Theory]
        [InlineData("", "", EnclosureType.None)]
        [InlineData("http://h/a.bin", "audio/mpeg", EnclosureType.Audio)]
        [InlineData("http://h/a.bin", "video/mp4", EnclosureType.Video)]
        [InlineData("http://h/setup.EXE", "application/octet-stream", EnclosureType.Executable)]
        [InlineData("http://h/notes.pdf", "", EnclosureType.Document)]
        [InlineData("http://h/archive.zip", "application/zip", EnclosureType.Other)]
        public void EnclosureTypeComesFromTheMimeTypeThenTheExtension(string url, string mime, EnclosureType expected)
        {
            // An audio or video MIME type decides on its own; otherwise the extension does, in any
            // case as .EXE shows, and a zip with its own MIME type falls to Other.
            News news = new News();
            news.EnclosureUrl = url;
            news.EnclosureType = mime;
            Assert.Equal(expected, Logic.GetNewsEnclosureType(news));
        }

        [Fact]
        public void DebugLogIsAppendedToTheDebugFileOnlyWhenEnabled()
        {
            // Nothing is written while logs are disabled, not even an empty file.
            string file = Reset() + Logic.Settings.FILE_DEBUG;
            Logic.AddDebugLog("not kept", "Test", LogType.Info);
            Assert.False(File.Exists(file));

            Logic.Settings.EnableLogs = true;
            Logic.Settings.SaveLogsToFile = true;
            // Each entry holds the log type in brackets, then the source, a colon and the message.
            Logic.AddDebugLog("first", "Test", LogType.Info);
            Logic.AddDebugLog("second", "Test", LogType.Error);
            string log = File.ReadAllText(file);
            Assert.Contains("[Info] Test: first", log);
            Assert.Contains("[Error] Test: second", log);
        }

        [Fact]
        public void EveryTextTheFormsShowIsInBothLanguages()
        {
            // Walks up from the test binary's folder until one contains the client sources;
            // trimming a trailing slash makes GetDirectoryName climb a level.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "BeldeRia.NI3.Pocket.Client"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            string sources = "";
            foreach (string file in Directory.GetFiles(Path.Combine(root, "BeldeRia.NI3.Pocket.Client"), "*.cs")) sources += File.ReadAllText(file);

            foreach (AppLanguage language in new AppLanguage[] { AppLanguage.English, AppLanguage.French })
            {
                UILogic.SetCurrentLanguage(language);
                // Every literal key passed to Text.Show in the client sources must translate to
                // text other than the key itself, in both languages.
                foreach (Match key in Regex.Matches(sources, "Text\\.Show\\(\"([^\"]+)\"\\)"))
                {
                    Assert.NotEqual(key.Groups[1].Value, UILogic.Text.Show(key.Groups[1].Value));
                }
            }
            Assert.Equal("Annuler", UILogic.Text.Show("genCancel"));
            // English is set back at the end, since the language is static state the following
            // tests see.
            UILogic.SetCurrentLanguage(AppLanguage.English);
            Assert.Equal("Cancel", UILogic.Text.Show("genCancel"));
        }
    }
}
