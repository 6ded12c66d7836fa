/*
 * Plain mutable holder of one client's state: its user, connection kind, Av toggle flags, the
 * chosen streamer type and the streamer instances.
 */
using Intel.CFC.Protocol;
using Intel.CFC.Screen;

namespace Intel.CFC
{
    public class CFCClientContext
    {
        public CFC_User User { get; set; }
        public bool IsP2PConnection { get; set; } = false;
        public bool ShowAvToggle { get; set; } = false;
        public bool AvToggleLastValue { get; set; }
        /// <summary>
        /// Set independently of the three streamer properties, and nothing here keeps them
        /// consistent.
        /// </summary>
        public StreamerType StreamerType { get; set; }
        public DesktopStreamer Streamer { get; set; }
        public WebRTCDesktopStreamer WebRtcStreamer { get; set; }
        public GDIDesktopStreamer GdiStreamer { get; set; }

    }
}
