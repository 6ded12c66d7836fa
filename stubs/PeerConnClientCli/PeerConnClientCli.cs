// Stand-in for PeerConnClientCli, the native WebRTC peer-connection wrapper, which can't be had
// here. It holds only the members that Intel.CFC calls, so that the project's code builds and
// runs through them; it opens no connection, captures no audio and draws no video.
namespace PeerConnClientCli
{
    /// <summary>
    /// The side a peer client takes in a session.
    /// </summary>
    public enum PeerClientRole
    {
        Presenter,
        Viewer
    }

    /// <summary>
    /// Receives the peer connection's callbacks; the caller derives its own observer from it.
    /// </summary>
    public class ManagedPeerClientObserver
    {
    }

    public class ManagedPeerClientFactory
    {
        public ManagedPeerClient CreatePeerClient(ManagedPeerClientObserver observer, PeerClientRole role, int width, int height)
        {
            return new ManagedPeerClient();
        }
    }

    public class ManagedPeerClient
    {
        public void InitializePeerConnection(string displayName)
        {
        }

        public void MuteAudio(bool mute)
        {
        }
    }
}
