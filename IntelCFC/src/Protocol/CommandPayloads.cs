/*
 * Defines the payload classes that travel inside a CFCCommand, plus two EventArgs types that hand
 * a received command or an annotation stroke to event handlers. Most payloads follow one pattern:
 * ToBytes serializes the object through ObjectToBytes, the matching static FromBytes deserializes
 * it and casts with as, and ToCommand puts those bytes in CFCCommand.Data under a CommandId fixed
 * for that class. CFCFileBlock instead writes its own binary header, two disconnect requests carry
 * a bare Guid, and a few commands carry no Data at all. The file transfer messages are linked by
 * the fileId Guid that a new CFCFileStart generates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Intel.CFC.EnterpriseServer;
using Intel.CFC.LockMeetings;
using Intel.CFC.ModeratedMeetings;
using Intel.CFC.Plugin;
using Intel.CFC.Screen;
using Intel.CFC.Utils;
using Intel.CFC.Protocol;

namespace Intel.CFC.Protocol
{
    /// <summary>
    /// Used for Receiving
    /// </summary>
    public class CFCCommandReceivedArgs : EventArgs
    {
        /// <summary>
        /// Stores both references exactly as given; no null check is made, so handlers must allow
        /// for either property being null.
        /// </summary>
        public CFCCommandReceivedArgs(CFCCommand cmd,CFC_User cfuser)
        {
            command = cmd;
            user = cfuser;
        }
        public CFCCommand command { get; set; }
        public CFC_User user { get; set; }

    }
    
    public class CFCStrokeArgs : EventArgs
    {
        public CFCStrokeArgs() { }
        /// <summary>
        /// The parameterless constructor leaves Stroke null, so a handler reading Stroke must check
        /// it before use.
        /// </summary>
        public CFCStrokeArgs(CFCAnnotationStroke stroke)
        {
            Stroke = stroke;
        }
        public CFCAnnotationStroke Stroke { get; set; }
    }
    /// <summary>
    /// Create a simple inter hub communication
    /// </summary>
    public class CFCHubToHubCommandListener
    {
        /// <summary>
        /// Holds no state and does nothing when constructed.
        /// </summary>
        public CFCHubToHubCommandListener()
        {
            
        }
    }
    /// <summary>
    /// Create a simple inter hub send message communication
    /// </summary>
    public class CFCHubToHubCommandSender
    {
        public CFCHubToHubCommandSender()
        {
            
        }
    }

    /// <summary>
    /// Carries an SDP offer or answer string with a mute flag; unlike most classes here it defines
    /// no byte or command conversion of its own.
    /// </summary>
    [Serializable]
    public class SdpOfferAnswerConfig
    {
        public string SdpOfferAnswer { get; set; }
        public bool Muted { get; set; }
    }
    
    [Serializable]
    public class CFCConnectedUsers
    {
        public List<UserDetails> Users { get; set; } 

        /// <summary>
        /// The as cast turns a deserialized object of any other type into null instead of throwing,
        /// so callers must null-check the result; every FromBytes built on ObjectToBytes here
        /// behaves the same way.
        /// </summary>
        public static CFCConnectedUsers FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof (CFCConnectedUsers)) as CFCConnectedUsers;
        }

        /// <summary>
        /// Static and takes the object as a parameter, unlike the instance ToBytes of most other
        /// payloads, which is why ToCommand passes this.
        /// </summary>
        public static byte[] ToBytes(CFCConnectedUsers users)
        {
            return ObjectToBytes.ToBytes(users);
        }

        /// <summary>
        /// No two classes in this file share a CommandId; reusing an id would leave the same Data
        /// readable as two different payload types.
        /// </summary>
        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x20000001, Data = ToBytes(this) };
        }
    }

    /// <summary>
    /// Used to send ui element events from plug-ins
    /// </summary>
    [Serializable]
    public class CFCPluginUIEvent
    {
        public Guid PluginId { get; set; }
        public Guid UIElementId { get; set; }
        public string Data{ get; set; }

        /// <summary>
        /// Creates a CFC Plugin UI Event from bytes
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static CFCPluginUIEvent FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCPluginUIEvent)) as CFCPluginUIEvent;
        }

        /// <summary>
        /// Converts the CFC Plugin UI event to bytes
        /// </summary>
        /// <returns></returns>
        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        /// <summary>
        /// Converts the CFC Plugin UI event to a CFC Command
        /// </summary>
        /// <returns></returns>
        public CFCCommand ToCommand()
        {
            // 0x8000002 is written with seven hex digits and equals 0x08000002, the id right after
            // CFCPluginUIUpdated's 0x08000001.
            return new CFCCommand { CommandId = 0x8000002, Data = ToBytes() };
        }
    }

    [Serializable]
    public class CFCSetUserAnnotations
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// Creates the user annotation setting from bytes
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static CFCSetUserAnnotations FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCSetUserAnnotations)) as CFCSetUserAnnotations;
        }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x20000003, Data = ToBytes() };
        }
    }
    [Serializable]
    public class CFCPluginUIUpdated
    {
        public PluginUI UI { get; set; }

        /// <summary>
        /// UI Updated
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static CFCPluginUIUpdated FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCPluginUIUpdated)) as CFCPluginUIUpdated;
        }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand{CommandId = 0x08000001 , Data = ToBytes()};
        }
    }
    /// <summary>
    /// Basically file abort.
    /// </summary>
    [Serializable]
    public class CFCFileAbort
    {
        /// <summary>
        /// Holds only the Guid of a transfer, the same kind of value as CFCFileStart.fileId and
        /// CFCFileBlock.fileId.
        /// </summary>
        public Guid fileId { get; set; }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCFileAbort FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof (CFCFileAbort)) as CFCFileAbort;
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x30000004, Data = ToBytes() };
        }
    }
    /// <summary>
    /// Send back to the sender on not offline.
    /// </summary>
    [Serializable]
    public class CFCFileReady
    {
        /// <summary>
        /// Carries the whole CFCFileStart rather than just its id, so the file name, length, id and
        /// target list all travel again.
        /// </summary>
        public CFCFileStart fileStartInfo { get; set; }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCFileReady FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCFileReady)) as CFCFileReady;
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x30000002, Data = ToBytes() };
        }
    }
    /// <summary>
    /// Sent to the sender when command is CFCFileReady received.
    /// </summary>
    [Serializable]
    public class CFCFileRequest
    {
        /// <summary>
        /// Carries only the transfer's Guid, which is enough to refer back to the CFCFileStart that
        /// created it.
        /// </summary>
        public Guid fileId { get; set; }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCFileRequest FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCFileRequest)) as CFCFileRequest;
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x30000003, Data = ToBytes() };
        }
    }
    /// <summary>
    /// Command for starting a file transfer.
    /// </summary>
    [Serializable]
    public class CFCFileStart
    {

        public string fileName { get; set; }
        public long fileLength { get; set; }
        public Guid fileId { get; set; }

        /// <summary>
        /// A public field rather than a property, initialized to an empty list so a fresh object
        /// never has a null target list and Add works right away.
        /// </summary>
        public List<Guid> targetUsers = new List<Guid>();

        public CFCFileStart()
        {
            // Each new instance gets a fresh random Guid, so a sender does not need to set fileId;
            // overwrite it only to refer to an existing transfer.
            fileId = Guid.NewGuid();

        }
       
        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCFileStart FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCFileStart)) as CFCFileStart;
        }
        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x30000000 , Data = ToBytes() };
        }
    }

    /// <summary>
    /// Command for sending a file block.
    /// </summary>
    [Serializable]
    public class CFCFileBlock
    {
        /// <summary>
        /// The trailing numbers are each header field's size in the layout ToBytes writes: 16 + 1 +
        /// 4 = 21 header bytes before the file data.
        /// </summary>
        public Guid fileId { get; set; }        //16
        public bool isEOF { get; set; }         //1
        /// <summary>
        /// dataLen, not fileData.Length, decides how many bytes are written, so fileData may be a
        /// larger buffer but must never be shorter than dataLen.
        /// </summary>
        public int dataLen { get; set; }        //4
        public byte[] fileData { get; set; }    

        public byte[] ToBytes()
        {
            // Example: dataLen 100 gives a 121-byte array with the Guid at 0-15, the EOF flag at
            // 16, the length at 17-20 and the data at 21-120.
            var result = new byte[21 + dataLen];
            // Guid.ToByteArray always returns 16 bytes, which fill offsets 0-15.
            Array.Copy(fileId.ToByteArray(), result, 16);
            result[16] = (byte) (isEOF ? 1 : 0);
            // BitConverter writes the int in the host machine's byte order, so both ends must
            // share endianness for FromBytes to read back the same length.
            Array.Copy(BitConverter.GetBytes(dataLen), 0, result, 17, 4);
            // Array.Copy throws if fileData is null or holds fewer than dataLen bytes.
            Array.Copy(fileData, 0, result, 21, dataLen);

            return result;
        }

        public static CFCFileBlock FromBytes(byte[] data)
        {
            // The full 21-byte header must be present before any field is read.
            if (data == null || data.Length < 21)
                throw new ArgumentException("File block is shorter than its header.", "data");
            var result = new CFCFileBlock();
            var guid = new byte[16];
            Array.Copy(data, guid, 16);
            result.fileId = new Guid(guid );
            // Only the byte value 1 counts as end of file; any other value, not just 0, reads as
            // false.
            result.isEOF = data[16] == 1;
            result.dataLen = BitConverter.ToInt32(data, 17);
            // Rejects a negative length or one that would read past the array. Example: a 30-byte
            // array leaves 9 data bytes, so dataLen 9 passes and 10 throws; any bytes after 21 +
            // dataLen are ignored.
            if (result.dataLen < 0 || result.dataLen > data.Length - 21)
                throw new ArgumentException("File block length does not match its data.", "data");
            result.fileData = new byte[result.dataLen];
            Array.Copy(data, 21, result.fileData, 0, result.dataLen);
            return result;
        }
        public CFCCommand ToCommand()
        {
            
            // Data here is the hand-built layout from ToBytes, not ObjectToBytes output, so it can
            // only be decoded with CFCFileBlock.FromBytes.
            return new CFCCommand { CommandId = 0x30000001, Data = ToBytes() };
        }
    }
    /// <summary>
    /// Configuration setup
    /// </summary>
    [Serializable]
    public class CFCRXConfiguration
    {
        public int FileMaxSize { get; set; }
        public string RoomName { get; set; }
        public int DisplayCount { get; set; }
        public bool SupportsFileTransfer { get; set; }
        public int HighPerformanceMousePort { get; set; }
        public string FileBlockedExtensions { get; set; }

        public static CFCRXConfiguration FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof (CFCRXConfiguration)) as CFCRXConfiguration;
        }

        /// <summary>
        /// Static like CFCConnectedUsers.ToBytes, so ToCommand passes this.
        /// </summary>
        public static byte[] ToBytes(CFCRXConfiguration config)
        {
            return ObjectToBytes.ToBytes(config);
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x04000001, Data = ToBytes(this) };
        }
    }

    /// <summary>
    /// Command for sending a stroke to an annotations enabled user
    /// </summary>
    [Serializable]
    public class CFCAnnotationStroke
    {
        /// <summary>
        /// Leaves Points null and TargetUserId as Guid.Empty until they are set.
        /// </summary>
        public CFCAnnotationStroke() { }
        /// <summary>
        /// Stores the caller's list reference, not a copy, so later changes to that list show up in
        /// Points until the stroke is serialized.
        /// </summary>
        public CFCAnnotationStroke(Guid targetUserId, uint ARGBcolor, List<Point> points)
        {
            TargetUserId = targetUserId;
            ARGBColor = ARGBcolor;
            Points = points;
        }
        public Guid TargetUserId { get; set; }
        public uint ARGBColor { get; set; }
        /// <summary>
        /// Uses System.Windows.Point, so each coordinate is a double.
        /// </summary>
        public List<Point> Points { get; set; }
    

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCAnnotationStroke FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCAnnotationStroke)) as CFCAnnotationStroke;
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand {  CommandId = 0x0200000C , Data = ToBytes()  };
        }
    }
    /// <summary>
    /// Command for a request of viewer to close
    /// </summary>
    [Serializable]
    public class CFCViewerRequestStop
    {

        public ShareEventArgs ShareEventArgs { get; set; }
        public byte StopMask { get; set; }
        public bool TakeOver { get; set; }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x02000006 , Data = ToBytes()};
        }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCViewerRequestStop FromBytes(byte[] data)
        {
           return ObjectToBytes.FromBytes(data,typeof(CFCViewerRequestStop)) as CFCViewerRequestStop;
        }
    }
    [Serializable]
    public class CFCViewerStop
    {
        public CFCCommand ToCommand()
        {
            // Sets only CommandId; Data is never assigned, so the id alone carries the request.
            return new CFCCommand {  CommandId = 0x02000002 };
        }
    }

    /// <summary>
    /// Command for Disconnecting
    /// </summary>
    [Serializable]
    public class CFCDisconnect
    {
        public CFCCommand ToCommand()
        {
            // Like CFCViewerStop, only the CommandId is set and no Data is attached.
            return new CFCCommand { CommandId = 0x00000001 };
        }
    }

    /// <summary>
    /// Command to Request configuration
    /// </summary>
    [Serializable]
    public class CFCConfigRequest
    {
        public CFCCommand ToCommand()
        {
            // Unlike the other id-only commands, this one still serializes itself even though the
            // class has no properties.
            return new CFCCommand{CommandId = 0x04000000 , Data = ToBytes()};
        }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCConfigRequest FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof (CFCConfigRequest)) as CFCConfigRequest;
        }
    }

    /// <summary>
    /// Command to request exclusive a viewer
    /// </summary>
    [Serializable]
    public class CFCViewerRequestExclusive
    {
        public CFCCommand ToCommand()
        {
            // Sets only CommandId; Data is never assigned.
            return new CFCCommand { CommandId = 0x0200000B };
        }
    }


    /// <summary>
    /// Command for moderator to disconnect user
    /// </summary>
    [Serializable]
    public class CFCDisconnectUserRequest
    {
        public CFCDisconnectUserRequest()
        { }

        public CFCDisconnectUserRequest(Guid targetUserId)
        {
            TargetUserId = targetUserId;
        }

        public Guid TargetUserId { get; set; }

        public CFCCommand ToCommand()
        {
            // Data is the 16 raw bytes of the Guid rather than ObjectToBytes output, and the class
            // has no FromBytes; passing Data to new Guid(byte[]) recovers TargetUserId.
            return new CFCCommand
                       {
                           CommandId = 0x20000002,
                           Data = TargetUserId.ToByteArray()
                       };
        }
    }

     [Serializable]
    public class CFCDisconnectMeetingRequest
    {
        public CFCDisconnectMeetingRequest()
        { }

        public CFCDisconnectMeetingRequest(Guid userId)
        {
            UserId = userId;
        }

        public Guid UserId { get; set; }

        public CFCCommand ToCommand()
        {
            // Same raw 16-byte Guid encoding as CFCDisconnectUserRequest, under its own id.
            return new CFCCommand
                       {
                           CommandId = 0x40000000,
                           Data = UserId.ToByteArray()
                       };
        }
    }

    /// <summary>
    /// Command to request a viewer image
    /// </summary>
    [Serializable]
    public class CFCViewerRequestImage
    {
        public CFCViewerRequestImage()
        {
        }

        /// <summary>
        /// Both values are stored as given; the parameterless constructor leaves UserId as
        /// Guid.Empty and RequestType at its enum default.
        /// </summary>
        public CFCViewerRequestImage(Guid targetId , ViewerRequestType requestType)
        {
            UserId = targetId;
            RequestType = requestType;

        }
        public Guid UserId { get; set; }
        public ViewerRequestType RequestType { get; set; }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCViewerRequestImage FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data , typeof(CFCViewerRequestImage)) as CFCViewerRequestImage;
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x0200000D, Data = ToBytes() } ;
        }
    }
    /// <summary>
    /// Instance of communication for rx login
    /// </summary>
    [Serializable]
    public class CFCAuthRequest
    {
        public string username { get; set; }
        /// <summary>
        /// Raw bytes of avatar
        /// </summary>
        public byte[] AvatarBytes { get; set; }
        /// <summary>
        /// Name of the client machine
        /// </summary>
        public string hostname { get; set; }
        /// <summary>
        /// Tells how to authenticate this user. Either external or INTEL
        /// </summary>
        public AuthTokenType AuthTokenType { get; set; }
        /// <summary>
        /// Authenication token can be the external token or INTEL NTLM token
        /// </summary>
        public string AuthToken { get; set; }

        /// <summary>
        /// RX Version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Session Id the user wish to conenct to
        /// </summary>
        public Guid? MeetingId { get; set; }

        /// <summary>
        /// Serializes every field, including the raw avatar bytes and the auth token string, into
        /// one Data array.
        /// </summary>
        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        /// <summary>
        /// Returns null when the bytes deserialize to some other type, because of the as cast.
        /// </summary>
        public static CFCAuthRequest FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCAuthRequest)) as CFCAuthRequest;
        }

        /// <summary>
        /// Sent under 0x04000002; CFCReconnectRequest uses 0x04000004 and CFCReconnectResponse uses
        /// 0x04000005.
        /// </summary>
        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x04000002, Data = ToBytes() };
        }
    }

 
    /// <summary>
    /// When a user re-connects to a previous session
    /// </summary>
    [Serializable]
    public class CFCReconnectRequest
    {
        /// <summary>
        /// Takes the place of the AuthTokenType and AuthToken fields of CFCAuthRequest; the
        /// username, avatar, hostname and version fields repeat those of the login request, but
        /// there is no MeetingId.
        /// </summary>
        public Guid ReconnectId { get; set; }
        public string username { get; set; }
        public byte[] AvatarBytes { get; set; }
        public string hostname { get; set; }
        public string Version { get; set; }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCReconnectRequest FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof (CFCReconnectRequest)) as CFCReconnectRequest;
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x04000004, Data = ToBytes() };
        }
    }

    /// <summary>
    /// For re-connection to a previous session
    /// </summary>
    [Serializable]
    public class CFCReconnectResponse
    {
        /// <summary>
        /// Returns the reconnect outcome together with the hub lock status, the meeting id and the
        /// moderated mode, all in one payload.
        /// </summary>
        public bool Authenticated { get; set; }
        public Guid ReconnectId { get; set; }
        public string userName { get; set; }
        public string ServerName { get; set; }
        public string Version { get; set; }
        public Guid uniqueId { get; set; }
        public LockMeetingsDefinitions.HubLockStatus HubLockStatus { get; set; }
        /// <summary>
        /// Nullable, so it can be left without a value.
        /// </summary>
        public Guid? MeetingId { get; set; }
        public ModeratedMode ModeratedMode { get; set; }
        /// <summary>
        /// Is Distributed Enabled
        /// </summary>
        public short StreamSupported { get; set; }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCReconnectResponse FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCReconnectResponse)) as CFCReconnectResponse;
        }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x04000005, Data = ToBytes() };
        }
    }

    /// <summary>
    /// when set moderator mode, user promotes him/her self to MODERATOR
    /// </summary>
    [Serializable]
    public class CFCPromoteMeToModeratorRequest
    {
        public string Token { get; set; }
        /// <summary>
        /// The request and response pairs use consecutive ids: 0x03000000 with 0x03000001 here, and
        /// 0x03000002 with 0x03000003 for the role promotion pair.
        /// </summary>
        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x03000000, Data = ToBytes() };
        }
        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }
        public static CFCPromoteMeToModeratorRequest FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCPromoteMeToModeratorRequest)) as CFCPromoteMeToModeratorRequest;
        }
    }
    [Serializable]
    public class CFCPromoteMeToModeratorResponse
    {
        public bool Promoted{ get; set; }
        /// <summary>
        /// Holds a RoleManagerResultStatus alongside the Promoted flag, so a reply carries a status
        /// value besides the yes or no answer.
        /// </summary>
        public RoleManagerResultStatus Status { get; set; }
        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x03000001, Data = ToBytes() };
        }
        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }
        public static CFCPromoteMeToModeratorResponse FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCPromoteMeToModeratorResponse)) as CFCPromoteMeToModeratorResponse;
        }
    }

    [Serializable]
    public class CFCPromoteUserToRoleRequest
    {
        /// <summary>
        /// The role is sent as a plain int, so both ends must use the same role numbering.
        /// </summary>
        public int TargetRoleId { get; set; }
        public Guid TargetUserId { get; set; }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x03000002, Data = ToBytes() };
        }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCPromoteUserToRoleRequest FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCPromoteUserToRoleRequest)) as CFCPromoteUserToRoleRequest;
        }
    }
    [Serializable]
    public class CFCPromoteUserToRoleResponse
    {
        public bool Promoted { get; set; }
        public RoleManagerResultStatus Status { get; set; }
        /// <summary>
        /// Names the user the result applies to; the other fields hold only the outcome.
        /// </summary>
        public Guid TargetUserId { get; set; }

        public CFCCommand ToCommand()
        {
            return new CFCCommand { CommandId = 0x03000003, Data = ToBytes() };
        }

        public byte[] ToBytes()
        {
            return ObjectToBytes.ToBytes(this);
        }

        public static CFCPromoteUserToRoleResponse FromBytes(byte[] data)
        {
            return ObjectToBytes.FromBytes(data, typeof(CFCPromoteUserToRoleResponse)) as CFCPromoteUserToRoleResponse;
        }
    }
}
