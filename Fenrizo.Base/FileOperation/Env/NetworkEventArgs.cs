/*
 * Carries the NetState of one CheckNetState call to OnNetworkAvailableChange subscribers.
 */
using System;

namespace Fenrizo.Base.FileOperation.Env
{
    public class NetworkEventArgs : EventArgs
    {
        public NetState mNetState;
        public NetworkEventArgs(NetState netState)
        {
            this.mNetState = netState;
        }
    }
}
