using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// A server run by python3 on a free loopback port for the tests that need it; killed on Dispose.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process m_Server;

        /// <summary>
        /// arguments: the python3 command line, {0} standing for the port. Returns once the port answers.
        /// </summary>
        public StandIn(string arguments)
        {
            Port = FreePort();
            m_Server = Process.Start(new ProcessStartInfo("python3", string.Format(arguments, Port)) { UseShellExecute = false, RedirectStandardOutput = true });
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException(arguments + " did not start");
        }

        public int Port { get; }

        /// <summary>
        /// The quoted path of a script in stubs/.
        /// </summary>
        public static string Script(string name)
        {
            return "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", name) + "\"";
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            m_Server.Kill();
            m_Server.WaitForExit();
        }
    }
}
