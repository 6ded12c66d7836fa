/*
 * Defines the hub's command payloads and the event argument types it raises. Each payload class
 * turns itself into a CFCCommand by pairing a fixed CommandId with a Data byte array. Some fill
 * Data through the shared ObjectToBytes helper, others lay bytes out by hand at fixed offsets, and
 * the lock and unlock requests carry no Data at all. For the hand-built layouts, FromBytes reads
 * the same offsets that ToCommand or ToBytes writes, so the two must change together.
 */
using Intel.CFC.ModeratedMeetings;
using Intel.CFC.Utils;
using System;

namespace Intel.CFC.Protocol
{
    /// <summary>
    ///  Message sent broadcast to all or sent private.
    /// </summary>
    [Serializable]
    public class CFCMessage
    {
        public string Subject { get; set; }

        /// <summary>
        /// The actual message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Serializes the whole object, Subject and Message together, through ObjectToBytes;
        /// FromBytes is its inverse.
        /// </summary>
        public byte[] ToBytes()
        {
            return Intel.CFC.Utils.ObjectToBytes.ToBytes(this);
        }


        public static CFCMessage FromBytes(byte[] data)
        {
            // Because of the as cast, this returns null instead of throwing when the deserialized
            // object is not a CFCMessage.
            return Intel.CFC.Utils.ObjectToBytes.FromBytes(data, typeof(CFCMessage)) as CFCMessage;
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x05000000, Data = ToBytes() };
        }
    }
    [Serializable]
    public class CFCViewerResolutionChangeCommand
    {
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// Packs the resolution into 4 bytes: width in bytes 0-1 and height in bytes 2-3, each as
        /// an unsigned 16-bit value in the byte order BitConverter uses on this machine.
        /// </summary>
        public CFCCommand ToCommand()
        {
            var cmd = new CFCCommand();
            cmd.CommandId = 0x02000007;
            cmd.Data = new byte[4];
            // The ushort cast keeps only the low 16 bits, so sizes above 65535 wrap; for example,
            // a width of 70000 is sent as 4464.
            Array.Copy(BitConverter.GetBytes((ushort)Width), 0, cmd.Data, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)Height), 0, cmd.Data, 2, 2);

            return cmd;
        }
    }
    [Serializable]
    public class CFCViewerDataCommand
    {
        public byte[] Data { get; set; }
        public CFCCommand ToCommand()
        {
            // Data is passed through untouched as the body of command 0x02000003.
            return new CFCCommand { Data = Data, CommandId = 0x02000003 };
        }
    }

    /// <summary>
    /// Carries a running Index tagged with the Guid of the counter it belongs to; the file sender
    /// emits one after every block.
    /// </summary>
    [Serializable]
    public class CFCEchoIndexCommand
    {
        public bool isEcho { get; set; }
        public Guid IndexSource { get; set; }
        public long Index { get; set; }

        /// <summary>
        /// Fixed 25-byte layout: byte 0 is the isEcho flag (1 or 0), bytes 1-16 hold the
        /// IndexSource Guid, and bytes 17-24 hold Index as a 64-bit integer.
        /// </summary>
        public CFCCommand ToCommand()
        {
            var cmd = new CFCCommand();
            cmd.CommandId = 0x02000010;
            cmd.Data = new byte[25];
            cmd.Data[0] = (byte)(isEcho ? 1 : 0);
            Array.Copy(IndexSource.ToByteArray(), 0, cmd.Data, 1, 16);
            Array.Copy(BitConverter.GetBytes(Index), 0, cmd.Data, 17, 8);
            return cmd;
        }

        public static CFCEchoIndexCommand FromBytes(byte[] data)
        {
            if (data == null || data.Length < 25)
            {
                throw new ArgumentException("Invalid echo index data length", "data");
            }
            CFCEchoIndexCommand echoIndexCmd = new CFCEchoIndexCommand();
            // Any flag byte other than exactly 1 reads as false, and bytes past offset 24 are
            // ignored.
            echoIndexCmd.isEcho = data[0] == 1;
            byte[] temp = new byte[16];
            Array.Copy(data, 1, temp, 0, 16);
            echoIndexCmd.IndexSource = new Guid(temp);
            echoIndexCmd.Index = BitConverter.ToInt64(data, 17);
            return echoIndexCmd;
        }

    }
    /// <summary>
    /// Image reply with a 25-byte header in front of the raw image bytes: the UserId Guid in bytes
    /// 0-15, ContentType in byte 16, Width in bytes 17-20 and Height in bytes 21-24.
    /// </summary>
    [Serializable]
    public class CFCViewerRequestImageResponse
    {
        public Guid UserId { get; set; }
        public ViewerRequestType ContentType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public byte[] ImgData { get; set; }
        public byte[] ToBytes()
        {
            // ImgData must be set, because a null array throws here when its Length is read.
            byte[] data = new byte[16 + 1 + 4 + 4 + ImgData.Length];
            Array.Copy(UserId.ToByteArray(), data, 16);
            // Only the low 8 bits of ContentType are kept, so the enum values must fit in a byte
            // to survive a round trip.
            data[16] = (byte)ContentType;
            Array.Copy(BitConverter.GetBytes(Width), 0, data, 17, 4);
            Array.Copy(BitConverter.GetBytes(Height), 0, data, 21, 4);
            Array.Copy(ImgData, 0, data, 25, ImgData.Length);

            return data;
        }

        public static CFCViewerRequestImageResponse FromBytes(byte[] data)
        {
            if (data == null || data.Length < 25)
            {
                throw new ArgumentException("Invalid image response data length", "data");
            }
            CFCViewerRequestImageResponse response = new CFCViewerRequestImageResponse();
            byte[] temp = new byte[16];
            Array.Copy(data, temp, 16);
            response.UserId = new Guid(temp);
            response.ContentType = (ViewerRequestType)data[16];
            response.Width = BitConverter.ToInt32(data, 17);
            response.Height = BitConverter.ToInt32(data, 21);
            // Everything after the header is image data: a 1000-byte input gives a 975-byte
            // ImgData, and exactly 25 bytes give an empty one.
            response.ImgData = new byte[data.Length - 25];
            Array.Copy(data, 25, response.ImgData, 0, response.ImgData.Length);

            return response;
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { Data = ToBytes(), CommandId = 0x0200000E };
        }
    }

    /// <summary>
    /// The lock request is sent as command 5 with no body, yet FromBytes still goes through the
    /// shared deserializer.
    /// </summary>
    public class CFCRequestLock
    {
        public static CFCRequestLock FromBytes(byte[] data)
        {
            return (CFCRequestLock)Intel.CFC.Utils.ObjectToBytes.FromBytes(data, typeof(CFCRequestLock));
        }
        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 5 };
        }
    }

    public class CFCResetHub
    {
        /// <summary>
        /// This optional meeting id travels inside the serialized body of command 8.
        /// </summary>
        public Guid? MeetingId { get; set; }
        public static CFCResetHub FromBytes(byte[] data)
        {
            return (CFCResetHub)Intel.CFC.Utils.ObjectToBytes.FromBytes(data, typeof(CFCResetHub));
        }
        public byte[] ToBytes()
        {
            return Intel.CFC.Utils.ObjectToBytes.ToBytes(this);
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 8, Data = ToBytes() };
        }
    }

    /// <summary>
    /// The unlock request is sent as command 6 with no body.
    /// </summary>
    public class CFCRequestUnlock
    {
        public static CFCRequestUnlock FromBytes(byte[] data)
        {
            return (CFCRequestUnlock)Intel.CFC.Utils.ObjectToBytes.FromBytes(data, typeof(CFCRequestUnlock));
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 6 };
        }
    }

    //the eventargs that are fired when the command is received on the hub
    public class CFCUserEventArgs : EventArgs
    {
        public CFC_User User { get; set; }

        public CFCUserEventArgs()
        {

        }

        public CFCUserEventArgs(CFC_User user)
        {
            User = user;
        }


    }
    //the eventargs that are fired when the command is received on the hub
    public class CFCHubTextUpdateArgs : EventArgs
    {

        public CFCHubTextUpdateArgs()
        {

        }

        public CFCHubTextUpdateArgs(string text)
        {
            HubText = text;
        }

        public string HubText { get; set; }
    }

    //p2p 
    //the eventargs that are fired when the command is received on the hub
    public class CFCP2PConnectArgs : EventArgs
    {

        public string IP { get; set; }
        public int port { get; set; }
        public string P2PAuthToken { get; set; }
        public string CertHash { get; set; }
    }

    public class CFCLockStatusChangedArgs : EventArgs
    {
        public CFCLockStatusChangedArgs(Intel.CFC.LockMeetings.LockMeetingsDefinitions.HubLockStatus lStatus)
        {
            LockStatus = lStatus;
        }
        public Intel.CFC.LockMeetings.LockMeetingsDefinitions.HubLockStatus LockStatus { get; set; }
    }
    /// <summary>
    /// The parameterless constructor leaves HubFull false.
    /// </summary>
    public class CFCWebRTCClientOccupancy : EventArgs
    {
        public CFCWebRTCClientOccupancy() { }
        public CFCWebRTCClientOccupancy(bool full)
        {
            HubFull = full;
        }
        public bool HubFull { get; set; }

    }
}
