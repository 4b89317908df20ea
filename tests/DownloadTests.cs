using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BeldeRia.NI3.Pocket.Client;
using BeldeRia.NI3.Pocket.Objects;
using Xunit;

namespace BeldeRia.NI3.Pocket.Tests
{
    /// <summary>
    /// Downloads: DownloaderManager fetching from an HttpListener on 127.0.0.1 that sends
    /// /file.bin slowly (honouring a Range request) and answers 404 for anything else.
    /// </summary>
    public class DownloadTests : IDisposable
    {
        private readonly byte[] _Content = new byte[300000];
        /// <summary>
        /// The folder path ends in a slash because the tests build paths by concatenation, as in
        /// _Dir + "file.bin".
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "ni3p-dl-" + Guid.NewGuid().ToString("N")) + "/";
        private readonly HttpListener _Listener = new HttpListener();
        private readonly List<string> _Requests = new List<string>();
        private readonly int _Port;

        public DownloadTests()
        {
            // The fixed seed 7 gives the same content on every run.
            new Random(7).NextBytes(_Content);
            Directory.CreateDirectory(_Dir);
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            _Port = ((IPEndPoint)free.LocalEndpoint).Port;
            // The TcpListener is stopped first so that HttpListener can bind the same port.
            free.Stop();
            _Listener.Prefixes.Add("http://127.0.0.1:" + _Port + "/");
            _Listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
            // Logic.Settings is static, so this value holds for every test in the process.
            Logic.Settings.UseProxy = false;
        }

        public void Dispose()
        {
            _Listener.Close();
            Directory.Delete(_Dir, true);
        }

        private void Listen()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, and returning ends the
                // thread.
                try { context = _Listener.GetContext(); } catch { return; }
                // Each request runs on the thread pool, so two slow downloads are served at the
                // same time.
                ThreadPool.QueueUserWorkItem(delegate { Serve(context); });
            }
        }

        private void Serve(HttpListenerContext context)
        {
            string range = context.Request.Headers["Range"];
            // A missing Range header adds nothing after the trailing space, and the assertions
            // match on that exact form.
            lock (_Requests) _Requests.Add(context.Request.Url.AbsolutePath + " " + context.Request.UserAgent + " " + range);
            try
            {
                if (context.Request.Url.AbsolutePath != "/file.bin")
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }
                // This reads the form bytes=N-: Substring(6) drops "bytes=" and TrimEnd drops the
                // dash, so "bytes=120000-" gives 120000.
                int start = (range != null) ? int.Parse(range.Substring(6).TrimEnd('-')) : 0;
                // No header, or bytes=0-, gets a plain 200 answer with the whole file.
                if (start > 0)
                {
                    context.Response.StatusCode = 206;
                    // For start 120000 this gives "bytes 120000-299999/300000".
                    context.Response.AddHeader("Content-Range", "bytes " + start + "-" + (_Content.Length - 1) + "/" + _Content.Length);
                }
                // For start 120000 this gives 180000, the bytes still to send.
                context.Response.ContentLength64 = _Content.Length - start;
                for (int i = start; i < _Content.Length; i += 10000)
                {
                    context.Response.OutputStream.Write(_Content, i, Math.Min(10000, _Content.Length - i));
                    // Thirty chunks with 20 ms pauses make a full transfer take roughly 0.6
                    // seconds.
                    Thread.Sleep(20);
                }
                context.Response.Close();
            }
            catch { }
        }

        private Download NewDownload(int id, string file)
        {
            Download download = new Download();
            download.ID = id;
            download.Url = "http://127.0.0.1:" + _Port + "/" + file;
            download.FileName = file;
            download.DownloadPath = _Dir;
            return download;
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (DateTime limit = DateTime.Now.AddSeconds(20); !condition(); Thread.Sleep(10))
            {
                // This fails the test after 20 seconds instead of hanging.
                Assert.True(DateTime.Now < limit, "timed out");
            }
        }

        [Fact]
        public void DownloadGivesWholeFileOrErrorAndDeleteRemovesFile()
        {
            DownloaderManager manager = new DownloaderManager();
            // Two threads let both downloads run at once.
            manager.MaxNumberThreads = 2;
            List<string> events = new List<string>();
            int lastPercent = -1;
            manager.StateChanged += delegate(object s, DownloaderEventArgs e) { lock (events) events.Add(e.Download.FileName + " " + e.Download.State); };
            manager.CurrentProgressChanged += delegate(object s, DownloaderEventArgs e) { if (e.Download.ID == 1) lastPercent = e.Download.PercentCompleted; };
            Download file = NewDownload(1, "file.bin");
            Download missing = NewDownload(2, "missing.bin");
            manager.AddDownload(file);
            manager.AddDownload(missing);
            // Adding downloads must not start them, so no state events arrive within 200 ms.
            Thread.Sleep(200);
            Assert.Empty(events);

            manager.StartAllDownloads();
            // IsDownloading is checked too, so the manager must also have finished its own work,
            // not just set the states.
            WaitFor(() => file.State == DownloadState.Completed && missing.State == DownloadState.Error && !manager.IsDownloading);

            Assert.Equal(_Content, File.ReadAllBytes(_Dir + "file.bin"));
            // Each download reports exactly two states, with nothing in between: Downloading, then
            // Completed or Error.
            Assert.Equal(new string[] { "file.bin Downloading", "file.bin Completed" }, events.FindAll(e => e.StartsWith("file")));
            Assert.Equal(new string[] { "missing.bin Downloading", "missing.bin Error" }, events.FindAll(e => e.StartsWith("missing")));
            // The last progress event reaches 100 exactly.
            Assert.Equal(100, lastPercent);
            Assert.Equal(_Content.Length, file.TotalSize);
            Assert.NotEqual(DateTime.MinValue, file.DownloadDate);
            // A fresh download sends the application's user agent and no Range header.
            Assert.Contains("/file.bin " + Logic.GetAppUserAgent() + " ", _Requests);

            // At the next start the completed download is not fetched again; it can be deleted.
            DownloadCollection list = new DownloadCollection();
            list.Add(file);
            DownloaderManager next = new DownloaderManager();
            // A new manager given an already completed download does not fetch it again, so
            // IsDownloading is false right away.
            next.AddDownloadList(list);
            next.StartAllDownloads();
            Assert.False(next.IsDownloading);
            // With true the file is removed from disk as well, as the next assertion checks.
            next.DeleteDownload(1, true);
            Assert.False(File.Exists(_Dir + "file.bin"));
            // Only the first run's two requests exist, one for file.bin and one for missing.bin.
            Assert.Equal(2, _Requests.Count);
        }

        [Fact]
        public void StopThenStartResumesTheFile()
        {
            DownloaderManager manager = new DownloaderManager();
            // Resume has to be switched on for the Range request checked at the end.
            manager.AllowResume = true;
            Download file = NewDownload(3, "file.bin");
            manager.AddDownload(file);
            manager.StartAllDownloads();
            // The test waits for some bytes so that the stop lands midway through the transfer.
            WaitFor(() => file.CurrentSize > 0);

            manager.StopAllDownloads();
            WaitFor(() => !manager.IsDownloading);
            // A stopped download goes back to None, not Error.
            Assert.Equal(DownloadState.None, file.State);
            long kept = new FileInfo(_Dir + "file.bin").Length;
            // The partial file stays on disk, neither empty nor complete.
            Assert.InRange(kept, 1, _Content.Length - 1);

            manager.StartAllDownloads();
            WaitFor(() => file.State == DownloadState.Completed);
            Assert.Equal(_Content, File.ReadAllBytes(_Dir + "file.bin"));
            // The restart asks for bytes from the kept length; with 120000 bytes kept the header
            // is bytes=120000-, and the server's 206 answer completes the file.
            Assert.Contains("/file.bin " + Logic.GetAppUserAgent() + " bytes=" + kept + "-", _Requests);
        }
    }
}
