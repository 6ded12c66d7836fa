/*
 * Drives CFCHubFileManager as the hub would: a participant uploads over loopback TCP, and the
 * manager processes each command the hub side reads. A receiver then asks for the file by its id
 * and reads FileStart, blocks and echo-index requests until the EOF block. The manager and the
 * transfer folder come from process-wide settings. The folder is cleared before and after each
 * test, so the counts of files in it belong to one test alone. The tests cover encrypted storage,
 * aborting a send, role checks in both directions and clearing files that are open or finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Intel.CFC.ModeratedMeetings;
using Intel.CFC.Protocol;
using Intel.CFC.Utils;
using Xunit;

namespace Intel.CFC.Tests
{
    /// <summary>
    /// The hub's file transfer, with participants on loopback TCP. The tests share the transfer
    /// folder, so they run one after another within this class.
    /// </summary>
    public class FileTransferTests : IDisposable
    {
        private readonly CFCHubFileManager manager = new CFCHubFileManager();
        /// <summary>
        /// Every manager writes to this one folder, which is why the counts of files in it depend
        /// on ClearActiveFiles running around each test.
        /// </summary>
        private readonly string folder = RunTimeSettingsManager.Instance.GetFileTransferFolder();

        public FileTransferTests()
        {
            manager.ClearActiveFiles();
        }

        public void Dispose()
        {
            manager.ClearActiveFiles();
        }

        private static byte[] Content(int length)
        {
            // The content follows a pattern that doesn't repeat every 256 bytes: at i = 300, 300 *
            // 7 + 300 / 251 = 2100 + 1 = 2101, and the byte cast keeps 2101 mod 256 = 53.
            return Enumerable.Range(0, length).Select(i => (byte)(i * 7 + i / 251)).ToArray();
        }

        /// <summary>
        /// The participant sends FileStart, blocks of 64000 bytes and an EOF block; the hub reads
        /// each command and hands it to the file manager.
        /// </summary>
        private CFCFileStart Upload(byte[] content, Role role = null, bool eof = true)
        {
            var (participant, hub) = Loopback.Connect();
            // The role goes on the hub's copy of the user, because that is the copy the manager
            // receives with each command.
            hub.User_Details.Role = role;
            var start = new CFCFileStart { fileName = "minutes.txt", fileLength = content.Length };
            var commands = new List<CFCCommand> { start.ToCommand() };
            // The content is cut into 64000-byte blocks: 200000 bytes give blocks of 64000, 64000,
            // 64000 and 8000, then an EOF block with no data, for 6 commands after FileStart.
            for (int offset = 0; offset < content.Length; offset += 64000)
            {
                var block = new byte[Math.Min(64000, content.Length - offset)];
                Array.Copy(content, offset, block, 0, block.Length);
                commands.Add(new CFCFileBlock { fileId = start.fileId, dataLen = block.Length, fileData = block }.ToCommand());
            }
            if (eof)
            {
                // The EOF block carries no data, so only the blocks before it hold content.
                commands.Add(new CFCFileBlock { fileId = start.fileId, isEOF = true, dataLen = 0, fileData = new byte[0] }.ToCommand());
            }

            // The commands are sent from another thread while this one reads. Sending them all
            // before reading could fill the socket's buffer and block.
            var sender = new Thread(() => commands.ForEach(participant.SendCommand));
            sender.Start();
            // The hub reads exactly as many frames as were queued, so the manager has handled the
            // EOF block before Upload returns.
            for (int i = 0; i < commands.Count; i++)
            {
                manager.ProcessFileCommand(CFCCommand.ReadCommand(hub), hub);
            }
            sender.Join();
            return start;
        }

        /// <summary>
        /// A receiver connected to the hub. The hub's side hands FileRequest and FileAbort to the
        /// file manager and the receiver's echoes to UpdateFileIndex, as the hub does.
        /// </summary>
        private CFC_User ConnectReceiver(Role role = null)
        {
            var (receiver, hub) = Loopback.Connect();
            // Each receiver gets a fresh uniqueId, so the manager doesn't take two receivers for
            // the same user.
            hub.User_Details.uniqueId = Guid.NewGuid();
            hub.User_Details.Role = role;
            // The 3-second read timeout makes a missing reply fail the test with an IOException
            // instead of hanging it.
            receiver.stream.ReadTimeout = 3000;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var command = CFCCommand.ReadCommand(hub);
                        // Frames carrying the echo-index id go to UpdateFileIndex, as the hub
                        // routes them; everything else goes to ProcessFileCommand.
                        if (command.CommandId == 0x02000010)
                        {
                            var echo = command.To_CFCEchoIndexCommand();
                            manager.UpdateFileIndex(echo.IndexSource, echo.Index);
                        }
                        else
                        {
                            manager.ProcessFileCommand(command, hub);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            return receiver;
        }

        /// <summary>
        /// Reads what the hub sends until the EOF block, echoing each index back when asked.
        /// </summary>
        private static byte[] Receive(CFC_User receiver, Guid fileId, bool echo = true)
        {
            var start = CFCCommand.ReadCommand(receiver);
            Assert.Equal(fileId, start.To_CFCFileStart().fileId);
            var content = new MemoryStream();
            while (true)
            {
                var command = CFCCommand.ReadCommand(receiver);
                // With echo off, index requests are read and dropped without a reply. Frames that
                // are neither index requests nor file blocks are skipped.
                if (command.CommandId == 0x02000010 && echo)
                {
                    var index = command.To_CFCEchoIndexCommand();
                    receiver.SendCommand(new CFCEchoIndexCommand { isEcho = true, IndexSource = index.IndexSource, Index = index.Index }.ToCommand());
                }
                else if (command.CommandId == 0x30000001)
                {
                    var block = command.To_CFCFileBlock();
                    // Only dataLen bytes of each block are kept, and the EOF block ends the read
                    // with everything gathered so far.
                    content.Write(block.fileData, 0, block.dataLen);
                    if (block.isEOF)
                    {
                        return content.ToArray();
                    }
                }
            }
        }

        private static void AssertNothingArrives(CFC_User receiver)
        {
            // Any IOException counts as silence, including the one thrown when no frame arrives
            // within one second.
            receiver.stream.ReadTimeout = 1000;
            Assert.ThrowsAny<IOException>(() => CFCCommand.ReadCommand(receiver));
        }

        [Fact]
        public void UploadedFileIsKeptEncryptedAndRequestedFileComesBackWhole()
        {
            var content = Content(200000);
            var completed = new List<CFCFileArgs>();
            manager.OnFileReceiveComplete += (s, e) => completed.Add(e);

            var start = Upload(content);

            var done = Assert.Single(completed);
            Assert.Equal("minutes.txt", done.fileStart.fileName);
            Assert.Equal(start.fileId, done.fileStart.fileId);
            // Exactly one file is stored, and its name is the file id followed by .bin.
            var stored = File.ReadAllBytes(Assert.Single(Directory.GetFiles(folder)));
            Assert.Equal(start.fileId + ".bin", Path.GetFileName(Directory.GetFiles(folder)[0]));
            // The stored bytes must differ from the plain content over its length, so the file is
            // not kept as sent.
            Assert.NotEqual(content, stored.Take(content.Length));

            var receiver = ConnectReceiver();
            receiver.SendCommand(new CFCFileRequest { fileId = start.fileId }.ToCommand());
            Assert.Equal(content, Receive(receiver, start.fileId));
        }

        [Fact]
        public void FileAbortStopsASendAndALaterRequestSendsTheWholeFile()
        {
            // 640000 bytes make ten 64000-byte blocks, so the send is still going on after the few
            // frames read below.
            var start = Upload(Content(640000));
            var receiver = ConnectReceiver();
            receiver.SendCommand(new CFCFileRequest { fileId = start.fileId }.ToCommand());

            Assert.Equal(0x30000000, CFCCommand.ReadCommand(receiver).CommandId);
            var echoes = new List<CFCEchoIndexCommand>();
            // Six frames after FileStart are read, and the echo-index requests among them are
            // kept.
            for (int i = 0; i < 6; i++)
            {
                var command = CFCCommand.ReadCommand(receiver);
                if (command.CommandId == 0x02000010)
                {
                    echoes.Add(command.To_CFCEchoIndexCommand());
                }
            }
            // The abort goes first. After the 300 ms pause, the last index request is echoed
            // anyway, and the hub must not take that echo as leave to send more.
            receiver.SendCommand(new CFCFileAbort { fileId = start.fileId }.ToCommand());
            Thread.Sleep(300);
            receiver.SendCommand(new CFCEchoIndexCommand { isEcho = true, IndexSource = echoes.Last().IndexSource, Index = echoes.Last().Index }.ToCommand());

            AssertNothingArrives(receiver);

            // A new request after the abort starts over and delivers the whole file.
            receiver.SendCommand(new CFCFileRequest { fileId = start.fileId }.ToCommand());
            Assert.Equal(Content(640000), Receive(receiver, start.fileId));
        }

        [Fact]
        public void RolesWithoutFileFeaturesAreIgnoredAndUsersWithoutRoleAreNot()
        {
            // An uploader whose role has ReceiveFiles but not SendFiles has its upload ignored, so
            // nothing is stored.
            Upload(Content(1000), new Role(3, "Viewer") { Features = Features.ReceiveFiles });
            Assert.Empty(Directory.GetFiles(folder));

            var start = Upload(Content(1000), new Role(4, "Sender") { Features = Features.SendFiles });
            Assert.Single(Directory.GetFiles(folder));

            // A receiver whose role has SendFiles but not ReceiveFiles asks for the file and gets
            // nothing. The other tests use users with no role, and their transfers go through.
            var refused = ConnectReceiver(new Role(4, "Sender") { Features = Features.SendFiles });
            refused.SendCommand(new CFCFileRequest { fileId = start.fileId }.ToCommand());
            AssertNothingArrives(refused);

            var allowed = ConnectReceiver(new Role(3, "Viewer") { Features = Features.ReceiveFiles });
            allowed.SendCommand(new CFCFileRequest { fileId = start.fileId }.ToCommand());
            Assert.Equal(Content(1000), Receive(allowed, start.fileId));
        }

        [Fact]
        public void ClearActiveFilesClosesOpenFilesAndEmptiesTheFolder()
        {
            // Without an EOF block the upload stays open, yet its file is already in the folder,
            // which is why two files are counted.
            var open = Upload(Content(1000), eof: false);
            var finished = Upload(Content(1000));
            Assert.Equal(2, Directory.GetFiles(folder).Length);

            manager.ClearActiveFiles();

            Assert.Empty(Directory.GetFiles(folder));
            var receiver = ConnectReceiver();
            receiver.SendCommand(new CFCFileRequest { fileId = finished.fileId }.ToCommand());
            // After the clear, even the finished file is no longer served.
            AssertNothingArrives(receiver);
        }
    }
}
