/*
 * Tests feed fetching and refreshing against a local StubServer that serves fixture files from a
 * temporary folder. Parser is used directly with the proxy off, while the refresh tests keep the
 * proxy pointing at the stub server, so ParserManager's requests go through it as a relay. Refresh
 * runs the manager as the main window does and pumps messages until ManagerCompleted fires or 60
 * seconds pass. The store is shared with other tests, so news counts are restricted to this
 * class's items.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BeldeRia.NI3.Pocket.Client;
using BeldeRia.NI3.Pocket.Objects;
using Xunit;

namespace BeldeRia.NI3.Pocket.Tests
{
    /// <summary>
    /// Refreshing all feeds: Parser on the three formats, and ParserManager through the stand-in relay.
    /// </summary>
    public class RefreshTests : IDisposable
    {
        /// <summary>
        /// RSS 2.0 with a non-ASCII title, a language and description, and an enclosure on the
        /// first item whose URL, length and type the parser must copy.
        /// </summary>
        private const string RSS = "<?xml version=\"1.0\" encoding=\"utf-8\"?><rss version=\"2.0\"><channel><title>Ré</title><link>http://r.example/</link>"
            + "<description>Rss feed</description><language>en</language>"
            + "<item><title>R1</title><link>http://r.example/1</link><pubDate>Mon, 06 Jan 2025 09:00:00 GMT</pubDate>"
            + "<enclosure url=\"http://r.example/1.mp3\" length=\"1234\" type=\"audio/mpeg\"/></item>"
            + "<item><title>R2</title><link>http://r.example/2</link><pubDate>Tue, 07 Jan 2025 09:00:00 GMT</pubDate></item></channel></rss>";
        /// <summary>
        /// Atom 0.3 whose entry has both a self link and an alternate link; the expected item link
        /// is the alternate one.
        /// </summary>
        private const string ATOM = "<?xml version=\"1.0\"?><feed version=\"0.3\" xmlns=\"http://purl.org/atom/ns#\"><title>A</title>"
            + "<link rel=\"alternate\" type=\"text/html\" href=\"http://a.example/\"/>"
            + "<entry><title>A1</title><link rel=\"self\" href=\"http://a.example/1.xml\"/><link rel=\"alternate\" type=\"text/html\" href=\"http://a.example/1\"/>"
            + "<issued>2025-01-06T09:00:00Z</issued></entry></feed>";
        /// <summary>
        /// RSS 1.0 in RDF, with the item date in a Dublin Core element.
        /// </summary>
        private const string RDF = "<?xml version=\"1.0\"?><rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\""
            + " xmlns=\"http://purl.org/rss/1.0/\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">"
            + "<channel><title>D</title><link>http://d.example/</link><description>Rdf feed</description></channel>"
            + "<item><title>D1</title><link>http://d.example/1</link><dc:date>2025-01-06T09:00:00Z</dc:date></item></rdf:RDF>";

        private readonly string _Site = Path.Combine(Path.GetTempPath(), "ni3p-refresh-" + Guid.NewGuid().ToString("N"));
        private readonly StubServer _Server;

        public RefreshTests()
        {
            Directory.CreateDirectory(_Site);
            File.WriteAllText(Path.Combine(_Site, "rss.xml"), RSS);
            File.WriteAllText(Path.Combine(_Site, "atom.xml"), ATOM);
            File.WriteAllText(Path.Combine(_Site, "rdf.xml"), RDF);
            // An HTML page that is well-formed XML but no feed format.
            File.WriteAllText(Path.Combine(_Site, "page.html"), "<html><body>not a feed</body></html>");
            _Server = new StubServer(_Site);

            LogicTests.Reset();
            // The proxy points at the stub server's own port, so every request in the refresh
            // tests goes through it.
            Logic.Settings.UseProxy = true;
            Logic.Settings.ProxyAddress = "127.0.0.1";
            Logic.Settings.ProxyPort = _Server.Port.ToString();
            Logic.Settings.Guid = Client.Helper.GenerateUniqueGuid();
            Logic.Settings.NewsListMaxItems = 100;
        }

        public void Dispose()
        {
            _Server.Dispose();
            Directory.Delete(_Site, true);
        }

        private string Local(string file)
        {
            return "http://127.0.0.1:" + _Server.Port + "/" + file;
        }

        [Fact]
        public void ParserReadsRssAtomAndRdf()
        {
            // The parser fetches directly here, without the relay.
            Logic.Settings.UseProxy = false;
            DateTime date = new DateTime(2025, 1, 6, 9, 0, 0, DateTimeKind.Utc);
            // Each row gives the file, then the expected feed title and site URL, then the first
            // item's title and link.
            string[][] expected = {
                new string[] { "rss.xml", "Ré", "http://r.example/", "R1", "http://r.example/1" },
                new string[] { "atom.xml", "A", "http://a.example/", "A1", "http://a.example/1" },
                new string[] { "rdf.xml", "D", "http://d.example/", "D1", "http://d.example/1" } };
            foreach (string[] e in expected)
            {
                Parser parser = new Parser();
                parser.Url = Local(e[0]);
                parser.GetContent();

                Assert.Equal(ParserErrorCode.NoError, parser.LastErrorCode);
                Assert.Equal(e[1], parser.Feed.Title);
                Assert.Equal(e[2], parser.Feed.SiteUrl);
                Assert.Equal(e[3], parser.Feed.NewsList[0].Title);
                Assert.Equal(e[4], parser.Feed.NewsList[0].Link);
                // Dates are compared in UTC, so the RSS GMT date and the Atom and RDF dates ending
                // in Z all match the one expected value.
                Assert.Equal(date, parser.Feed.NewsList[0].DatePublished.ToUniversalTime());
            }

            Parser rss = new Parser();
            rss.Url = Local("rss.xml");
            rss.GetContent();
            Assert.Equal(2, rss.Feed.NewsList.Count);
            Assert.Equal("http://r.example/1.mp3", rss.Feed.NewsList[0].EnclosureUrl);
            Assert.Equal(1234, rss.Feed.NewsList[0].EnclosureLength);
            Assert.Equal("audio/mpeg", rss.Feed.NewsList[0].EnclosureType);
        }

        private static Feed Add(string url)
        {
            Feed feed = new Feed();
            feed.Url = url;
            return Logic.AddFeed(feed, NewsListView.NI3Pocket);
        }

        /// <summary>
        /// Refreshes as the main window does, pumping the window messages that drive the manager's timer.
        /// </summary>
        private static ParserManager Refresh(params Feed[] feeds)
        {
            FeedCollection list = new FeedCollection();
            foreach (Feed feed in feeds) list.Add(feed);
            ParserManager manager = new ParserManager();
            // With two threads and up to four feeds, feeds wait in the queue and start as others
            // end.
            manager.MaxNumberThreads = 2;
            bool done = false;
            manager.ManagerCompleted += delegate { done = true; };
            manager.AddFeedList(list);
            manager.StartParsingFeeds();
            // Application.DoEvents is needed because the manager's timer runs on window messages;
            // without pumping, done would stay false and the assertion below would fail after 60
            // seconds.
            for (DateTime limit = DateTime.Now.AddSeconds(60); !done && DateTime.Now < limit; Thread.Sleep(20))
            {
                Application.DoEvents();
            }
            Assert.True(done, "the refresh did not complete");
            return manager;
        }

        /// <summary>
        /// Only this class's items count: the store is shared with the other tests.
        /// </summary>
        private static int CountNews(Feed feed)
        {
            int count = 0;
            foreach (News news in Logic.GetNewsList(NewsListView.NI3Pocket).AllValues)
            {
                // Matches both the feed id and the fixture's link prefix, so items other tests
                // left under the same id are not counted.
                if (news.IdFeed == feed.ID && news.Link.StartsWith("http://r.example/")) count++;
            }
            return count;
        }

        [Fact]
        public void RefreshThroughRelayStoresNewsOnce()
        {
            Feed feed = Add(Local("rss.xml"));

            // Refresh updates the Feed object passed in with the channel's site, language and
            // description.
            ParserManager manager = Refresh(feed);

            Assert.Equal(FeedStatus.Parsed, feed.Status);
            Assert.Equal("http://r.example/", feed.SiteUrl);
            Assert.Equal("en", feed.Language);
            Assert.Equal("Rss feed", feed.Description);
            Assert.Equal(2, CountNews(feed));
            Assert.Equal(0, manager.TotalFeedsError);

            // A second refresh of the same feed finds the two items already stored and adds none.
            Refresh(feed);
            Assert.Equal(2, CountNews(feed));
        }

        [Fact]
        public void RelayFailuresGiveFeedsTheirErrorStatus()
        {
            Feed unreachable = Add(Local("missing.xml"));
            Feed notFeed = Add(Local("page.html"));
            // The relay asked for one of its own paths without an id: a service error.
            Feed noId = Add("http://my.feedcache.example/" + Local("rss.xml").Substring(7));
            // No request is even made for an empty address.
            Feed noUrl = Add("");

            ParserManager manager = Refresh(unreachable, notFeed, noId, noUrl);

            // Each failure gets its own code: a missing file cannot be fetched, an HTML page is no
            // known format, the id-less relay request fails to fetch, and an empty address is
            // invalid.
            Assert.Equal(ParserErrorCode.ErrorGettingContent, unreachable.LastErrorCode);
            Assert.Equal(ParserErrorCode.UnsupportedXmlFormat, notFeed.LastErrorCode);
            Assert.Equal(ParserErrorCode.ErrorGettingContent, noId.LastErrorCode);
            Assert.Equal(ParserErrorCode.InvalidUrl, noUrl.LastErrorCode);
            foreach (Feed feed in new Feed[] { unreachable, notFeed, noId, noUrl })
            {
                // Whatever the code, each failing feed ends in ErrorServer with one error counted.
                Assert.Equal(FeedStatus.ErrorServer, feed.Status);
                Assert.Equal(1, feed.TotalErrors);
            }
            // No feed succeeded, so no news was found.
            Assert.Equal(0, manager.TotalNewsFound);
            // The main window shows its refresh-errors button from this count.
            Assert.Equal(4, manager.TotalFeedsError);
        }
    }
}
