/*
 * Asks WinINet through a P/Invoke call whether the machine has an Internet connection, and
 * discards the connection flags it reports.
 */
using System.Runtime.InteropServices;

namespace App.Network
{

    internal class ConnectionChecker
    {

        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(out int lpdwFlags, int dwReserved);

        public static bool IsConnected()
        {
            return InternetGetConnectedState(out _, 0);
        }
    }
}
