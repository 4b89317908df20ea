/*
 * Drives WebServicesLogic's asynchronous calls against the stub server, which the static proxy
 * settings name as the proxy. The constructor points those settings at the fixture's port. The
 * helpers start one call, block until its completion event is raised, and hand the captured result
 * back to the test for checking. The unreachable-service test repoints the shared settings at a
 * closed port, so it depends on the constructor resetting them before the next test.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BeldeRia.NI3.Pocket.Client;
using BeldeRia.NI3.Pocket.Objects;
using Xunit;

namespace BeldeRia.NI3.Pocket.Tests
{
    /// <summary>
    /// Finding feeds and checking for an update: WebServicesLogic through WebServicesProxy and
    /// GZipSoapExtension to the web service stand-in (stubs/webservice.py, data in stubs/data/),
    /// reached through the stub server as proxy. The stand-in refuses a request that is not
    /// gzip-compressed, so every successful call here also shows that the extension compressed
    /// what left the program.
    /// </summary>
    public class WebServiceTests : IClassFixture<StubServer>
    {
        public WebServiceTests(StubServer server)
        {
            // xunit builds a new instance for each test, so this resets the proxy even after a
            // previous test pointed it at a closed port.
            UseProxy(server.Port);
        }

        private static void UseProxy(int port)
        {
            Logic.Settings.UseProxy = true;
            Logic.Settings.ProxyAddress = "127.0.0.1";
            // ProxyPort is held as text, so the number is converted.
            Logic.Settings.ProxyPort = port.ToString();
        }

        private static bool CheckUpdate(string product, string version, out ResponseCheckUpdate response)
        {
            bool success = false;
            ResponseCheckUpdate received = null;
            // The completion event may arrive on another thread, so the handler stores its
            // arguments and then signals; the locals are read only after the wait returns.
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                WebServicesLogic ws = new WebServicesLogic();
                ws.CheckUpdateCompleted += delegate(bool ok, ResponseCheckUpdate r) { success = ok; received = r; done.Set(); };
                ws.CheckUpdate(product, version);
                // The bounded wait turns a missing event into a test failure rather than a hung
                // run.
                Assert.True(done.WaitOne(20000), "CheckUpdateCompleted was not raised");
            }
            response = received;
            return success;
        }

        private static List<int> FindFeeds(WebServiceFindFeedsType type, string keyword, int lastIdFeed)
        {
            bool success = false;
            ResponseFindFeeds received = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                WebServicesLogic ws = new WebServicesLogic();
                ws.FindFeedsCompleted += delegate(bool ok, ResponseFindFeeds r) { success = ok; received = r; done.Set(); };
                ws.FindFeeds(type, keyword, lastIdFeed);
                Assert.True(done.WaitOne(20000), "FindFeedsCompleted was not raised");
            }
            // This helper checks success and the error code itself, so callers compare only the
            // returned IDs.
            Assert.True(success);
            Assert.Equal(WebServiceErrorCode.NoError, received.ErrorCode);
            List<int> ids = new List<int>();
            // The ID list keeps the order of AllValues, and the tests compare that order exactly.
            foreach (Feed feed in received.FeedList.AllValues)
            {
                Assert.StartsWith("http://www.product-site.example/feed_", feed.Url);
                Assert.NotEqual("", feed.Title);
                ids.Add(feed.ID);
            }
            return ids;
        }

        [Fact]
        public void CheckUpdateTellsNewerNotNewerAndUnknownProduct()
        {
            ResponseCheckUpdate response;
            // The stand-in's latest NI3P version is 3.0; the program is 3.0b3.
            Assert.True(CheckUpdate(Logic.Settings.PRODUCT_TAG, Logic.Settings.APP_VERSION, out response));
            Assert.True(response.NewerVersionAvailable);
            Assert.Equal("3.0", response.LatestVersion);
            Assert.Equal(WebServiceErrorCode.NoError, response.ErrorCode);
            Assert.StartsWith("http://www.product-site.example/", response.FileDownloadUrl);

            // Reporting the latest version as the current one must not count as newer.
            Assert.True(CheckUpdate("NI3P", "3.0", out response));
            Assert.False(response.NewerVersionAvailable);

            // An unknown product still completes successfully; the problem is reported through
            // ErrorCode, not through the ok flag.
            Assert.True(CheckUpdate("NOSUCHPRODUCT", "1.0", out response));
            Assert.Equal(WebServiceErrorCode.UnknownProduct, response.ErrorCode);

            // A listener that throws hears of the answer once, as a success.
            List<bool> heard = new List<bool>();
            WebServicesLogic ws = new WebServicesLogic();
            // The handler throws after recording the call, to show the exception is not turned
            // into a second, failed notification.
            ws.CheckUpdateCompleted += delegate(bool ok, ResponseCheckUpdate r) { heard.Add(ok); throw new InvalidOperationException(); };
            ws.CheckUpdate("NI3P", "3.0");
            // Poll until the first notification arrives, then wait a further half second so any
            // second raise would be recorded before the count is checked.
            for (DateTime limit = DateTime.Now.AddSeconds(20); heard.Count == 0 && DateTime.Now < limit; ) Thread.Sleep(100);
            Thread.Sleep(500);
            Assert.Equal(new bool[] { true }, heard.ToArray());
        }

        [Fact]
        public void CheckUpdateReportsFailureWhenServiceCannotBeReached()
        {
            // Binding to port 0 gets a free port, and stopping the listener leaves nothing
            // listening there, so the proxy connection is refused.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            UseProxy(closedPort);

            ResponseCheckUpdate response;
            // A failed call still passes a non-null response whose NewerVersionAvailable is false.
            Assert.False(CheckUpdate("NI3P", "3.0b3", out response));
            Assert.NotNull(response);
            Assert.False(response.NewerVersionAvailable);
        }

        [Fact]
        public void FindFeedsAnswersEachSearchType()
        {
            List<int> latest = FindFeeds(WebServiceFindFeedsType.LatestAdded, "", 0);
            Assert.Equal(12, latest.Count);
            Assert.Equal(new[] { 12, 11, 10 }, latest.GetRange(0, 3));
            Assert.Equal(new[] { 6, 2 }, FindFeeds(WebServiceFindFeedsType.SearchByKeyword, "WEEKLY", 0));
            // With lastIdFeed 10, only the feeds added after ID 10 come back, in ascending order
            // (11, 12), while LatestAdded lists the newest first (12, 11, 10).
            Assert.Equal(new[] { 11, 12 }, FindFeeds(WebServiceFindFeedsType.LatestAddedSinceId, "", 10));
            Assert.Equal(new[] { 3, 8, 1 }, FindFeeds(WebServiceFindFeedsType.MostPopular, "", 0).GetRange(0, 3));

            List<bool> heard = new List<bool>();
            WebServicesLogic ws = new WebServicesLogic();
            ws.FindFeedsCompleted += delegate(bool ok, ResponseFindFeeds r) { heard.Add(ok); throw new InvalidOperationException(); };
            ws.FindFeeds(WebServiceFindFeedsType.MostPopular, "", 0);
            for (DateTime limit = DateTime.Now.AddSeconds(20); heard.Count == 0 && DateTime.Now < limit; ) Thread.Sleep(100);
            Thread.Sleep(500);
            Assert.Equal(new bool[] { true }, heard.ToArray());
        }
    }
}
