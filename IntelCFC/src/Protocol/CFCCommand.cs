using System;
using System.IO;

namespace Intel.CFC.Protocol
{
    /// <summary>
    /// CFCCommand class hold all the command properties
    /// </summary>
    public class CFCCommand
    {
        #region Properties

        /// <summary>
        /// CommandId
        /// </summary>
        public int CommandId
        {
            get;
            set;
        }

        /// <summary>
        /// Data
        /// </summary>
        public Byte[] Data
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Constructor 
        /// </summary>
        public CFCCommand()
        {
            // A new command carries an empty body rather than null, so DataLength starts at zero.
            this.Data = new byte[0];
        }

        /// <summary>
        /// Datalength
        /// </summary>
        public int DataLength
        {
            get
            {
                // Data has a public setter and can be set to null; the length is reported as zero
                // then.
                return (Data != null) ? Data.Length : 0;
            }

        }

        /// <summary>
        /// To change to CFCCommand from CFC_User
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public static CFCCommand ReadCommand(CFC_User user)
        {
            CFCCommand command = new CFCCommand();

            int bytesread;

            //Read the control header
            bytesread = 0;
            // A fresh 8-byte header replaces the user's previous one on every call. Bytes 0 to 3
            // hold CommandId and bytes 4 to 7 hold the body length.
            user.CMDHeader = new byte[8];
            // Read may return fewer bytes than requested, so keep reading until all eight header
            // bytes are filled. A read of zero or less means the connection closed.
            while (bytesread < user.CMDHeader.Length)
            {
                int read = user.stream.Read(user.CMDHeader, bytesread, 8 - bytesread);
                if (read <= 0)
                {
                    throw new EndOfStreamException("Connection closed while reading command header.");
                }
                bytesread += read;
            }

            // BitConverter decodes in the machine's own byte order, so both header fields must
            // arrive in that order.
            command.CommandId = BitConverter.ToInt32(user.CMDHeader, 0);
            int remdatasize = BitConverter.ToInt32(user.CMDHeader, 4);
            // A negative length is malformed, and rejecting it here keeps it out of the buffer
            // sizing and the read loop below.
            if (remdatasize < 0)
            {
                throw new InvalidDataException("Invalid command body length.");
            }

            // Read the body, growing the buffer only as data actually arrives
            bytesread = 0;
            // Capped at 81920 bytes, so a large declared length costs memory only as bytes
            // actually arrive. For example, a length of 200000 gives an 81920-byte chunk and at
            // least three reads. A length of 0 gives an empty chunk, skips the loop and yields an
            // empty body.
            byte[] chunk = new byte[Math.Min(remdatasize, 81920)];
            using (MemoryStream body = new MemoryStream())
            {
                while (bytesread < remdatasize)
                {
                    // Asking for no more than the rest of this body leaves the bytes of the next
                    // frame on the stream.
                    int read = user.stream.Read(chunk, 0, Math.Min(chunk.Length, remdatasize - bytesread));
                    // A read of zero or less means the stream ended before the body was complete;
                    // without this check the loop would never finish.
                    if (read <= 0)
                    {
                        throw new EndOfStreamException("Connection closed while reading command body.");
                    }
                    body.Write(chunk, 0, read);
                    bytesread += read;
                }
                // CMDData is replaced with each command read, so it only ever holds the latest
                // body.
                user.CMDData = body.ToArray();
            }

            // Data and user.CMDData refer to the same array, so a change through one is seen
            // through the other.
            command.Data = user.CMDData;
            return command;
        }

        #region ToObject

        /// <summary>
        /// to object from data 
        /// </summary>
        /// <returns></returns>
        public CFCPluginUIUpdated To_CFCUIUpdated()
        {
            // None of these converters checks CommandId; each parses Data as its named type
            // whatever command was read.
            return CFCPluginUIUpdated.FromBytes(Data);
        }

        /// <summary>
        /// to CFCCursor event
        /// </summary>
        /// <returns></returns>
        public CFCCursorEvent To_CFCCursorEvent()
        {
            return CFCCursorEvent.FromBytes(Data);
        }

        /// <summary>
        /// to CFCAnnotationStroke
        /// </summary>
        /// <returns></returns>
        public CFCAnnotationStroke To_CFCAnnotationStroke()
        {
            return CFCAnnotationStroke.FromBytes(Data);
        }

        /// <summary>
        /// To CFCRXConfiguration
        /// </summary>
        /// <returns></returns>
        public CFCRXConfiguration To_CFCRXConfiguration()
        {
            return CFCRXConfiguration.FromBytes(Data);
        }

        /// <summary>
        /// To CFCViewerRequestImage
        /// </summary>
        /// <returns></returns>
        public CFCViewerRequestImage To_CFCViewerRequestImage()
        {
            return CFCViewerRequestImage.FromBytes(Data);
        }

        /// <summary>
        /// To To_CFCViewerRequestImageResponse
        /// </summary>
        /// <returns></returns>
        public CFCViewerRequestImageResponse To_CFCViewerRequestImageResponse()
        {
            return CFCViewerRequestImageResponse.FromBytes(Data);
        }

        /// <summary>
        /// To CFCAuthRequest
        /// </summary>
        /// <returns></returns>
        public CFCAuthRequest To_CFCAuthRequest()
        {
            return CFCAuthRequest.FromBytes(Data);
        }

        /// <summary>
        /// To CFCResetHub
        /// </summary>
        /// <returns></returns>
        public CFCResetHub To_CFCResetHub()
        {
            return CFCResetHub.FromBytes(Data);
        }

        /// <summary>
        /// To CFCAuthResponse
        /// </summary>
        /// <returns></returns>
        public CFCAuthResponse To_CFCAuthResponse()
        {
            return CFCAuthResponse.FromBytes(Data);
        }

        /// <summary>
        /// To CFCReconnectRequest
        /// </summary>
        /// <returns></returns>
        public CFCReconnectRequest To_CFCReconnectRequest()
        {
            return CFCReconnectRequest.FromBytes(Data);
        }

        /// <summary>
        /// To CFCReconnectResponse
        /// </summary>
        /// <returns></returns>
        public CFCReconnectResponse To_CFCReconnectResponse()
        {
            return CFCReconnectResponse.FromBytes(Data);
        }

        /// <summary>
        /// To CFCPromoteMeToModeratorRequest
        /// </summary>
        /// <returns></returns>
        public CFCPromoteMeToModeratorRequest To_CFCPromoteMeToModeratorRequest()
        {
            return CFCPromoteMeToModeratorRequest.FromBytes(Data);
        }

        /// <summary>
        /// To CFCPromoteMeToModeratorResponse
        /// </summary>
        /// <returns></returns>
        public CFCPromoteMeToModeratorResponse To_CFCPromoteMeToModeratorResponse()
        {
            return CFCPromoteMeToModeratorResponse.FromBytes(Data);
        }

        /// <summary>
        /// To CFCPromoteUserToRoleRequest
        /// </summary>
        /// <returns></returns>
        public CFCPromoteUserToRoleRequest To_CFCPromoteUserToRoleRequest()
        {
            return CFCPromoteUserToRoleRequest.FromBytes(Data);
        }

        /// <summary>
        /// To CFCPromoteUserToRoleResponse
        /// </summary>
        /// <returns></returns>
        public CFCPromoteUserToRoleResponse To_CFCPromoteUserToRoleResponse()
        {
            return CFCPromoteUserToRoleResponse.FromBytes(Data);
        }

        /// <summary>
        /// To CFCMessage
        /// </summary>
        /// <returns></returns>
        public CFCMessage To_CFCMessage()
        {
            return CFCMessage.FromBytes(Data);
        }

        /// <summary>
        /// To CFCConnectedUsers
        /// </summary>
        /// <returns></returns>
        public CFCConnectedUsers To_CFCConnectedUsers()
        {
            return CFCConnectedUsers.FromBytes(Data);
        }

        /// <summary>
        /// To CFCViewerStart
        /// </summary>
        /// <returns></returns>
        public CFCViewerStart To_CFCViewerStart()
        {
            return CFCViewerStart.FromBytes(Data);
        }

        /// <summary>
        /// To CFCDropMessage
        /// </summary>
        /// <returns></returns>
        public CFCDropMessage To_CFCDropMessage()
        {
            return CFCDropMessage.FromBytes(Data);
        }

        /// <summary>
        /// To CFCFileBlock
        /// </summary>
        /// <returns></returns>
        public CFCFileBlock To_CFCFileBlock()
        {
            return CFCFileBlock.FromBytes(Data);
        }

        /// <summary>
        /// To CFCFileStart
        /// </summary>
        /// <returns></returns>
        public CFCFileStart To_CFCFileStart()
        {
            return CFCFileStart.FromBytes(Data);
        }

        /// <summary>
        /// To CFCPluginUIEvent
        /// </summary>
        /// <returns></returns>
        public CFCPluginUIEvent To_CFCPluginUIEvent()
        {
            return CFCPluginUIEvent.FromBytes(Data);
        }

        /// <summary>
        /// To CFCSetUserAnnotations
        /// </summary>
        /// <returns></returns>
        public CFCSetUserAnnotations To_CFCSetUserAnnotations()
        {
            return CFCSetUserAnnotations.FromBytes(Data);
        }

        /// <summary>
        /// To CFCViewerRequestStop
        /// </summary>
        /// <returns></returns>
        public CFCViewerRequestStop To_CFCViewerRequestStop()
        {
            return CFCViewerRequestStop.FromBytes(Data);
        }

        /// <summary>
        /// To CFCConfigRequest
        /// </summary>
        /// <returns></returns>
        public CFCConfigRequest To_CFCConfigRequest()
        {
            return CFCConfigRequest.FromBytes(Data);
        }

        /// <summary>
        /// To CFCFileReady
        /// </summary>
        /// <returns></returns>
        public CFCFileReady To_CFCFileReady()
        {
            return CFCFileReady.FromBytes(Data);
        }

        /// <summary>
        /// To CFCFileRequest
        /// </summary>
        /// <returns></returns>
        public CFCFileRequest To_CFCFileRequest()
        {
            return CFCFileRequest.FromBytes(Data);
        }

        /// <summary>
        /// To CFCEchoIndexCommand
        /// </summary>
        /// <returns></returns>
        public CFCEchoIndexCommand To_CFCEchoIndexCommand()
        {
            return CFCEchoIndexCommand.FromBytes(Data);
        }

        /// <summary>
        /// To CFCFileAbort
        /// </summary>
        /// <returns></returns>
        public CFCFileAbort To_CFCFileAbort()
        {
            return CFCFileAbort.FromBytes(Data);
        }

        #endregion
    }
}
