/*
 * Maps between the boolean active flag and ConnectionStatus: true gives Online, false gives
 * Offline, and only those two statuses count as stable.
 */
using System;

namespace ValleRia.Network.Connectivity
{
    public static class ConnectivityUtils
    {
        public static ConnectionStatus GetStatusByActive(Boolean _active)
        {
            if (_active)
                return ConnectionStatus.Online;
            else
                return ConnectionStatus.Offline;
        }

        public static Boolean IsStatusStable(ConnectionStatus _status)
        {
            return (_status == ConnectionStatus.Online || _status == ConnectionStatus.Offline);
        }
    }
}
