using System;
using Intel.CFC.Utils;

namespace Intel.CFC.Protocol
{
    /// <summary>
    /// Cursor position update
    /// </summary>
    [Serializable]
    public class CFCCursorEvent
    {
        public static CFCCursorEvent FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCCursorEvent)) as CFCCursorEvent;
        }
    }

    /// <summary>
    /// The hub's answer to a CFCAuthRequest
    /// </summary>
    [Serializable]
    public class CFCAuthResponse
    {
        public static CFCAuthResponse FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCAuthResponse)) as CFCAuthResponse;
        }
    }

    /// <summary>
    /// Tells a user that the hub drops the connection
    /// </summary>
    [Serializable]
    public class CFCDropMessage
    {
        public static CFCDropMessage FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCDropMessage)) as CFCDropMessage;
        }
    }

    /// <summary>
    /// Command for a viewer to start
    /// </summary>
    [Serializable]
    public class CFCViewerStart
    {
        public static CFCViewerStart FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCViewerStart)) as CFCViewerStart;
        }
    }

    /// <summary>
    /// How a CFCAuthRequest's token is checked: an external token or an Intel NTLM token.
    /// </summary>
    public enum AuthTokenType
    {
        External,
        Intel
    }

    /// <summary>
    /// What a CFCViewerRequestImage asks for; travels as one byte in the image response.
    /// </summary>
    public enum ViewerRequestType : byte
    {
        Image
    }
}
