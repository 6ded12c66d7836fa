using System;
using System.IO;
using Intel.CFC.Plugin;

namespace Intel.CFC.Protocol
{
    /// <summary>
    /// One participant's connection: its details and the stream that commands travel on.
    /// </summary>
    public class CFC_User
    {
        private readonly object sendLock = new object();

        public CFC_User()
        {
            User_Details = new UserDetails();
        }

        public UserDetails User_Details { get; set; }
        public Guid ReconnectId { get; set; }
        public Stream stream { get; set; }

        /// <summary>
        /// The header and the body of the last command that ReadCommand read.
        /// </summary>
        public byte[] CMDHeader { get; set; }
        public byte[] CMDData { get; set; }

        /// <summary>
        /// Writes the frame that CFCCommand.ReadCommand reads: CommandId and the body length, each
        /// an Int32 through BitConverter, then the body. The whole frame is written under one lock,
        /// so commands sent from several threads never interleave.
        /// </summary>
        public void SendCommand(CFCCommand command)
        {
            int length = command.DataLength;
            byte[] frame = new byte[8 + length];
            Array.Copy(BitConverter.GetBytes(command.CommandId), 0, frame, 0, 4);
            Array.Copy(BitConverter.GetBytes(length), 0, frame, 4, 4);
            if (length > 0)
            {
                Array.Copy(command.Data, 0, frame, 8, length);
            }

            lock (sendLock)
            {
                stream.Write(frame, 0, frame.Length);
                stream.Flush();
            }
        }

        public UserInfo ToPluginUserInfo()
        {
            return new UserInfo
            {
                UniqueId = User_Details.uniqueId,
                RoleId = User_Details.Role == null ? (int?)null : User_Details.Role.Id
            };
        }
    }
}
