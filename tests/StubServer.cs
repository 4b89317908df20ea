using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// Tests share Logic's static settings and store (and the proxy port in them), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BeldeRia.NI3.Pocket.Tests
{
    /// <summary>
    /// Runs stubs/server.py (relay, product site, forwarding proxy) on a free port of 127.0.0.1 until
    /// Dispose. Usable as an xunit class fixture.
    /// </summary>
    public class StubServer : IDisposable
    {
        public int Port;
        private Process _Process;

        public StubServer() : this(null)
        {
        }

        /// <summary>
        /// siteDir: the folder served for the product site and for requests made without a proxy.
        /// </summary>
        internal StubServer(string siteDir)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs/server.py")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
                if (root == null) throw new FileNotFoundException("stubs/server.py");
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            ProcessStartInfo start = new ProcessStartInfo("python3",
                "\"" + Path.Combine(root, "stubs/server.py") + "\" " + Port + (siteDir != null ? " --site \"" + siteDir + "\"" : ""));
            start.UseShellExecute = false;
            _Process = Process.Start(start);

            for (DateTime limit = DateTime.Now.AddSeconds(15); ; Thread.Sleep(100))
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", Port)) return;
                }
                catch (SocketException)
                {
                    if (DateTime.Now > limit || _Process.HasExited) { Dispose(); throw; }
                }
            }
        }

        public void Dispose()
        {
            if (!_Process.HasExited) _Process.Kill();
            _Process.WaitForExit();
            _Process.Dispose();
        }
    }
}
