/*
 * Runs two demonstrations in sequence. First, a participant uploads a file to a CFCHubFileManager
 * over loopback TCP, and a second participant downloads it while echoing index commands back; the
 * download is then compared with the original bytes. Second, a moderator token is requested from
 * the enterprise server, the pasted token is checked by a Strict-mode RoleManager, and on success
 * the user is moved to the moderator role. Each participant pairs a client-side CFC_User with a
 * hub-side CFC_User whose reads run on a background thread.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Intel.BCP.Utils;
using Intel.CFC.EnterpriseServerReference;
using Intel.CFC.ModeratedMeetings;
using Intel.CFC.Presenters;
using Intel.CFC.Protocol;
using Intel.CFC.Views;

namespace HubExample
{
    /// <summary>
    /// The library used as a hub uses it: a file shared between two participants on loopback TCP,
    /// then a moderator promoted in Strict mode with a token from the enterprise server.
    /// Run: HubExample.exe /file=PATH /email=MODERATOR-EMAIL
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            ShareFile(CommandLineArgs.Instance.GetFlagValue("/file", '='));
            PromoteModerator(CommandLineArgs.Instance.GetFlagValue("/email", '='));
        }

        private static void ShareFile(string path)
        {
            var content = File.ReadAllBytes(path);
            var files = new CFCHubFileManager();
            // Port 0 lets the system pick a free port, which Join reads back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var sender = Join(listener, files);
            var receiver = Join(listener, files);
            var uploaded = new ManualResetEvent(false);
            // The handler is attached before the first command is sent, so the completion cannot
            // be missed.
            files.OnFileReceiveComplete += (s, e) => uploaded.Set();

            var start = new CFCFileStart { fileName = Path.GetFileName(path), fileLength = content.Length };
            sender.SendCommand(start.ToCommand());
            // The offset advances by 64000 bytes, capped at the file length; once it reaches the
            // length, the block is empty and marked isEOF. For example, 150000 bytes go as 64000,
            // 64000 and 22000 bytes, then an empty EOF block; an empty file sends only the EOF
            // block.
            for (int offset = 0; ; offset = Math.Min(offset + 64000, content.Length))
            {
                var block = new byte[Math.Min(64000, content.Length - offset)];
                Array.Copy(content, offset, block, 0, block.Length);
                sender.SendCommand(new CFCFileBlock { fileId = start.fileId, dataLen = block.Length, isEOF = block.Length == 0, fileData = block }.ToCommand());
                if (block.Length == 0) break;
            }
            // Waits with no timeout for OnFileReceiveComplete.
            uploaded.WaitOne();
            Console.WriteLine("Uploaded " + content.Length + " bytes of " + start.fileName);

            receiver.SendCommand(new CFCFileRequest { fileId = start.fileId }.ToCommand());
            var received = new MemoryStream();
            // Reads on the receiver's client end. Commands with any other id are skipped, and the
            // loop ends at the block marked isEOF.
            for (var command = CFCCommand.ReadCommand(receiver); ; command = CFCCommand.ReadCommand(receiver))
            {
                if (command.CommandId == 0x02000010)
                {
                    var index = command.To_CFCEchoIndexCommand();
                    // The index is sent back with isEcho set, and the hub-side thread in Join
                    // passes it to UpdateFileIndex.
                    receiver.SendCommand(new CFCEchoIndexCommand { isEcho = true, IndexSource = index.IndexSource, Index = index.Index }.ToCommand());
                }
                else if (command.CommandId == 0x30000001)
                {
                    var block = command.To_CFCFileBlock();
                    // Only dataLen bytes of each block are written.
                    received.Write(block.fileData, 0, block.dataLen);
                    if (block.isEOF) break;
                }
            }
            Console.WriteLine("Received " + received.Length + " bytes; the same bytes: " + received.ToArray().SequenceEqual(content));
            files.ClearActiveFiles();
        }

        /// <summary>
        /// Connects a participant and starts the hub's side of the connection, which hands the
        /// participant's file commands to the file manager and its echoes to UpdateFileIndex.
        /// </summary>
        private static CFC_User Join(TcpListener listener, CFCHubFileManager files)
        {
            // The connect returns before the accept because the listener queues the connection, so
            // both calls can run in turn on one thread.
            var participant = new CFC_User { stream = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port).GetStream() };
            var atHub = new CFC_User { stream = listener.AcceptTcpClient().GetStream() };
            atHub.User_Details.uniqueId = Guid.NewGuid();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // The loop ends only when a read throws IOException, such as when the
                        // stream closes; other exceptions are not caught here.
                        var command = CFCCommand.ReadCommand(atHub);
                        if (command.CommandId == 0x02000010)
                        {
                            var echo = command.To_CFCEchoIndexCommand();
                            files.UpdateFileIndex(echo.IndexSource, echo.Index);
                        }
                        else
                        {
                            files.ProcessFileCommand(command, atHub);
                        }
                    }
                }
                catch (IOException)
                {
                    // The connection ended.
                }
            }) { IsBackground = true }.Start();
            return participant;
        }

        private static void PromoteModerator(string email)
        {
            var address = ConfigurationManager.AppSettings["EnterpriseServerAddress"];
            // The same client is passed to the presenter and to the RoleManager.
            var service = new CCServiceSoapClient(new BasicHttpBinding(), new EndpointAddress(address));
            var presenter = new RequestModeratorTokenPresenter(new ConsoleView(), service);
            presenter.ModTokenRequested += (s, e) => Console.WriteLine("Token request for " + email + ": " + e.Response);
            presenter.RequestModeratorToken(email);

            Console.WriteLine("Paste the token from the mail:");
            var token = Console.ReadLine();
            var user = new CFC_User { ReconnectId = Guid.NewGuid() };
            user.User_Details.uniqueId = Guid.NewGuid();
            // A single user and two roles, ids 1 and 2, are used. Strict mode means the moderator
            // role needs a checked token.
            var roles = new RoleManager(new List<CFC_User> { user }, new List<Role> { new Role(1, "Participant"), new Role(2, "Moderator") }, ModeratedMode.Strict, service);

            var authenticated = roles.AuthenticateModerator(token, user.User_Details.uniqueId);
            Console.WriteLine("AuthenticateModerator: " + authenticated.Status);
            if (authenticated.Success)
            {
                // The role change to id 2 is attempted only after the token check succeeded, and
                // the result is confirmed with IsUserInRole for the same id.
                Console.WriteLine("UpdateRole to moderator: " + roles.UpdateRole(2, user.User_Details.uniqueId).Status + "; is moderator: " + roles.IsUserInRole(2, user.User_Details.uniqueId).Success);
            }
        }

        /// <summary>
        /// The token request view, on the console.
        /// </summary>
        private class ConsoleView : IRequestModeratorTokenView
        {
            /// <summary>
            /// Every view action is a no-op; only errors are printed.
            /// </summary>
            public void CleanView() { }
            public void CloseView() { }
            public void OpenView() { }
            public void EnableRequestControl() { }
            public void DisableRequestControl() { }
            public void ExceptionHandler(Exception error) { Console.WriteLine("Token request failed: " + error.Message); }
        }
    }
}
