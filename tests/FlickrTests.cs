using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SearchFlickr;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs stubs/flickr_server.py on a free loopback port and points the XML-RPC proxies at it
    /// (XMLRPC_URL_OVERRIDE, read by the CookComputing.XmlRpc stand-in); stops it on Dispose.
    /// </summary>
    public sealed class FlickrStandIn : IDisposable
    {
        private readonly Process m_Server;

        public FlickrStandIn(string apiKey)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "flickr_server.py");
            m_Server = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" --port " + port + " --api-key " + apiKey) { UseShellExecute = false });
            Environment.SetEnvironmentVariable("XMLRPC_URL_OVERRIDE", "http://127.0.0.1:" + port + "/services/xmlrpc/");
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("flickr_server.py did not start");
        }

        public void Dispose()
        {
            m_Server.Kill();
            m_Server.WaitForExit();
        }
    }

    public class FlickrTests
    {
        public FlickrTests()
        {
            // Registers the pack:// scheme of FlickrSearch's logo URI, as WPF does in the host.
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack;
        }

        [Fact]
        public void CheckAvailabilityNeedsTheServiceToEchoTheKey()
        {
            using (new FlickrStandIn("YOUR_FLICKR_API_KEY"))
                Assert.True(new Flickr().CheckAvailability());
            // The stand-in answers another key with fault 100; once it is gone the call fails to connect.
            using (new FlickrStandIn("another-key"))
                Assert.False(new Flickr().CheckAvailability());
            Assert.False(new Flickr().CheckAvailability());
        }

        [Fact]
        public void SearchTokensDropFilenameWildcards()
        {
            FlickrSearch search = new FlickrSearch(null) { Keywords = "Red *.jpg car img.*" };
            Assert.Equal(new[] { "red", "car" }, search.Tokens);
        }
    }
}
