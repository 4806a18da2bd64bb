using System.Runtime.InteropServices;

namespace App.Network
{

    internal class ConnectionChecker
    {

        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(out int p0, int p1);

        public static bool IsConnected()
        {
            // The connection flags are discarded and the reserved argument must be 0.
            int i = 0;
            return InternetGetConnectedState(out i, 0);
        }
    }
}
