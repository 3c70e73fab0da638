using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace TestHelpers
{
    internal static class Loopback
    {
        /// <summary>The request line of the first connection to <paramref name="listener"/>, or null when none comes within the wait.</summary>
        public static string FirstRequestLine(TcpListener listener, int waitMs)
        {
            for (var waited = 0; !listener.Pending(); waited += 100)
            {
                if (waited >= waitMs) return null;
                Thread.Sleep(100);
            }
            using (var client = listener.AcceptTcpClient())
            {
                client.ReceiveTimeout = 5000;
                return new StreamReader(client.GetStream()).ReadLine();
            }
        }
    }
}
