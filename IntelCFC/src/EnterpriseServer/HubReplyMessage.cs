/*
 * Carries a hub reply as a broadcast message whose bytes after the header are a serialized
 * PinLookupCompleteArgs. ToBytes serializes args into the inherited data field and lets the base
 * class write the message. The byte-array constructor reverses this: it reads the header through
 * LoadFromBytes and then deserializes whatever bytes follow it.
 */
using Intel.CFC.EnterpriseServerReference;

namespace Intel.CFC.EnterpriseServer
{
    public class HubReplyMessage : BroadcastMessage
    {
        #region Constructors

        public HubReplyMessage()
        {
            msgType = UDPMessageType.HubReply;
        }

        public HubReplyMessage(byte[] inData)
        {
            msgType = UDPMessageType.HubReply;
            LoadFromBytes(inData);
            // inData must be at least HeaderLen bytes long, because a shorter array makes this
            // length negative and the allocation throws.
            var buff = new byte[inData.Length - HeaderLen];
            System.Array.Copy(inData, HeaderLen, buff, 0, buff.Length);
            // An empty payload maps back to null, so a reply sent with null args arrives with null
            // args.
            args = buff.Length == 0 ? null : (PinLookupCompleteArgs)Intel.CFC.Utils.ObjectToBytes.FromBytes(buff, typeof (PinLookupCompleteArgs));
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Payload null if there was an error or if there is no Listening available for the hub.
        /// </summary>
        public PinLookupCompleteArgs args { get; set; }

        #endregion

        public byte[] ToBytes()
        {
            msgType = UDPMessageType.HubReply;
            if (args != null)
            {
                data = Intel.CFC.Utils.ObjectToBytes.ToBytes(args);
            }
            else
            {
                data = new byte[0];
            }

            return base.ToBytes();
        }
    }
}
