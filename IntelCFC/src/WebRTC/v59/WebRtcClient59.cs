/*
 * Wraps a managed peer client and its observer: the role-based constructor builds both through the
 * factory, an initializer starts the connection, and Mute forwards to the client while recording
 * state.
 */
using System;
using System.Windows;

namespace Intel.CFC.WebRTC.v59
{
    public class WebRtcClient59
    {
        /// <summary>
        /// Leaves Observer and PeerClient null, so both must be assigned before any other method is
        /// called.
        /// </summary>
        public WebRtcClient59()
        {

        }
        public CustomObserver59 Observer { get; set; }
        public PeerConnClientCli.ManagedPeerClient PeerClient { get; set; }
        public Window DisplayWindow { get; set; }
        public bool Muted { get; private set; }

        public WebRtcClient59(WebRtcRole role, PeerConnClientCli.ManagedPeerClientFactory factory, int width, int height)
        {
            Observer = new CustomObserver59();
            // Casts by numeric value, so members of both enums must share values.
            PeerConnClientCli.PeerClientRole clientRole = (PeerConnClientCli.PeerClientRole)role;
            PeerClient = factory.CreatePeerClient(Observer, clientRole, width, height);
        }

        public void InitializeWebRtcClient(string displayName)
        {
            PeerClient.InitializePeerConnection(displayName);
        }

        public void InitializeWebRtcClient(IntPtr handler)
        {
            Observer.SetWindowHandler(handler);
            PeerClient.InitializePeerConnection(null);
        }

        public void Mute(bool mute)
        {
            PeerClient.MuteAudio(mute);
            Muted = mute;
        }

        public void CloseWebRtcClient()
        {
            // Only drops the references; nothing here closes the connection.
            this.Observer = null;
            this.PeerClient = null;
        }
    }
}
