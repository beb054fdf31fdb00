using System.Linq;
using System.Net.NetworkInformation;

namespace Cyrofen.Utilities
{
    /// <summary>
    /// Tells whether the machine has a working network connection.
    /// </summary>
    public class InternetMonitor
    {
        private static readonly InternetMonitor _Instance = new InternetMonitor();

        private InternetMonitor()
        {
        }

        public static InternetMonitor GetInstance()
        {
            return _Instance;
        }

        /// <summary>
        /// True while a network interface other than loopback is up.
        /// </summary>
        public bool IsInternetConnected
        {
            get
            {
                return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up &&
                                                                           n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            }
        }
    }
}
