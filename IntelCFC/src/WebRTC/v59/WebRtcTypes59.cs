using System;
using PeerConnClientCli;

namespace Intel.CFC.WebRTC.v59
{
    /// <summary>
    /// The side this client takes; the same members as PeerClientRole, in the same order.
    /// </summary>
    public enum WebRtcRole
    {
        Presenter,
        Viewer
    }

    /// <summary>
    /// Receives the peer connection's callbacks and knows the window where the remote video is
    /// drawn.
    /// </summary>
    public class CustomObserver59 : ManagedPeerClientObserver
    {
        public IntPtr WindowHandler { get; private set; }

        public void SetWindowHandler(IntPtr handler)
        {
            WindowHandler = handler;
        }
    }
}
