using System;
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
        private readonly StandIn m_Server;

        public FlickrStandIn(string apiKey)
        {
            m_Server = new StandIn(StandIn.Script("flickr_server.py") + " --port {0} --api-key " + apiKey);
            Environment.SetEnvironmentVariable("XMLRPC_URL_OVERRIDE", "http://127.0.0.1:" + m_Server.Port + "/services/xmlrpc/");
        }

        public void Dispose()
        {
            m_Server.Dispose();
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
