using System;

namespace Intel.CFC.EnterpriseServer
{
    public enum UDPMessageType
    {
        HubReply
    }

    /// <summary>
    /// A discovery message: a header of HeaderLen bytes that holds the message type (an Int32
    /// through BitConverter), followed by the data.
    /// </summary>
    public class BroadcastMessage
    {
        public const int HeaderLen = 4;

        public UDPMessageType msgType { get; set; }

        public byte[] data { get; set; }

        public void LoadFromBytes(byte[] inData)
        {
            msgType = (UDPMessageType)BitConverter.ToInt32(inData, 0);
            data = new byte[inData.Length - HeaderLen];
            Array.Copy(inData, HeaderLen, data, 0, data.Length);
        }

        public byte[] ToBytes()
        {
            var payload = data ?? new byte[0];
            var result = new byte[HeaderLen + payload.Length];
            Array.Copy(BitConverter.GetBytes((int)msgType), result, HeaderLen);
            Array.Copy(payload, 0, result, HeaderLen, payload.Length);
            return result;
        }
    }

    /// <summary>
    /// A key and its value, as the enterprise server gives them.
    /// </summary>
    public class KeyValuePair
    {
    }

    /// <summary>
    /// The outcome of a PIN lookup that a hub sends back in its discovery reply.
    /// </summary>
    public class PinLookupCompleteArgs : EventArgs
    {
    }
}
