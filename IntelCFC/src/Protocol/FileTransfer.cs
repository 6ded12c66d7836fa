/*
 * Stores files uploaded to the hub and relays them to users who ask for them. ProcessFileCommand
 * dispatches on CommandId. A start command opens an encrypted file in the transfer folder and
 * registers its context, block commands append to that file until an end-of-file block closes it,
 * a request command hands a stored file to SendFile, and an abort command records a key. SendFile
 * runs SendFileEx on its own thread, which streams the decrypted file out and paces itself by the
 * block counts that UpdateFileIndex records. Each of the three lists is only touched under a lock
 * on itself.
 */
using Intel.CFC.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;

namespace Intel.CFC.Protocol
{
    public class CFCHubFileManager
    {
        /// <summary>
        /// Holds uploaded files, looked up by fileStart.fileId. Entries stay after an upload
        /// completes, so later requests can be served; they are removed only on cancel or by
        /// ClearActiveFiles.
        /// </summary>
        List<CFCHubFileContext> activeFiles = new List<CFCHubFileContext>();
        /// <summary>
        /// Holds one flow-control counter per running SendFileEx thread.
        /// </summary>
        List<CFCFilexFerIndex> sendIndexes = new List<CFCFilexFerIndex>();
        /// <summary>
        /// Holds pending aborts built by AbortKey. Duplicates are allowed, and each Remove consumes
        /// only one.
        /// </summary>
        List<string> sendAbortList = new List<string>();
        public event EventHandler<CFCFileArgs> OnFileReceiveComplete;

        /// <summary>
        /// An abort names a file and the user it was being sent to.
        /// </summary>
        static string AbortKey(Guid fileId, CFC_User user)
        {
            // ProcessFileCommand, SendFile and SendFileEx all build keys this way, so they match
            // only while all three use this method.
            return fileId.ToString() + user.User_Details.uniqueId.ToString();
        }
        /// <summary>
        /// Raises the confirmed count for a running send, which lets SendFileEx send more blocks.
        /// An unknown indexId, such as that of a send that has already finished, is ignored.
        /// </summary>
        public void UpdateFileIndex(Guid indexId, long index)
        {
            lock (sendIndexes)
            {
                var fi = sendIndexes.Find(x => x.IndexId == indexId);
                if (fi != null)
                {
                    fi.LastReceivedBlockIndex = index;
                }
            }
        }
        /// <summary>
        /// Closes every open upload stream, then deletes every file in the transfer folder, not
        /// only the .bin files tracked here. Any failure to close or delete is ignored.
        /// </summary>
        public void ClearActiveFiles()
        {
            lock (activeFiles)
            {
                foreach (var file in activeFiles)
                {
                    try
                    {
                        if (file.fs != null)
                        {
                            file.CloseStream();
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
                foreach (string path in Directory.GetFiles(RunTimeSettingsManager.Instance.GetFileTransferFolder()))
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception)
                    {
                    }

                }
                activeFiles.Clear();
            }
        }

        public void ProcessFileCommand(CFCCommand cmd, CFC_User user)
        {
            CFCHubFileContext file = null;
            // A Role of null means no restriction; otherwise the matching feature flag gates each
            // command.
            switch (cmd.CommandId)
            {
                
                // The abort key pairs the file with the user who sent the abort, so it stops only
                // that user's download.
                case 0x30000004:
                    lock (sendAbortList)
                    {
                        sendAbortList.Add(AbortKey(cmd.To_CFCFileAbort().fileId, user));
                    }
                    break;
                // The first stored file with a matching fileId goes to the requester. SendFile
                // takes the sendAbortList lock while activeFiles is still held.
                case 0x30000003:
                    if (user.User_Details.Role != null && !user.User_Details.Role.Features.HasFlag(Intel.CFC.ModeratedMeetings.Features.ReceiveFiles))
                    {
                        break;
                    }
                    var req = cmd.To_CFCFileRequest();
                    LogManager.Instance.LogString("Received SendFile Request");

                    lock (activeFiles)
                    {
                        foreach (var currFile in activeFiles)
                        {
                            if (req.fileId == currFile.fileStart.fileId)
                            {
                                LogManager.Instance.LogString("Found file to send");
                                SendFile(currFile, user);
                                break;
                            }
                        }
                    }

                    break;
                // The upload is written to the transfer folder as fileId.bin, encrypted with a key
                // and IV made fresh for this context.
                case 0x30000000:
                    if (user.User_Details.Role != null && !user.User_Details.Role.Features.HasFlag(Intel.CFC.ModeratedMeetings.Features.SendFiles))
                    {
                        break;
                    }
                        file = new CFCHubFileContext();
                    file.fileStart = cmd.To_CFCFileStart();

                    string filepath = RunTimeSettingsManager.Instance.GetFileTransferFolder();
                    string encFilePath = System.IO.Path.Combine(filepath, file.fileStart.fileId.ToString() + ".bin");
                    file.encryptedFilePath = encFilePath;
                    file.CreateCryptoWriteStream(encFilePath);
                    lock (activeFiles)
                    {
                        activeFiles.Add(file);
                    }
                    break;
                // Blocks for unknown or already closed uploads are dropped, because CloseStream
                // sets fs to null.
                case 0x30000001:
                    if (user.User_Details.Role != null && !user.User_Details.Role.Features.HasFlag(Intel.CFC.ModeratedMeetings.Features.SendFiles))
                    {
                        break;
                    }
                    lock (activeFiles)
                    {
                        var block = cmd.To_CFCFileBlock();

                        file = activeFiles.Find(x => x.fileStart.fileId == block.fileId);
                        if (file != null && file.fs != null && file.fs.CanWrite)
                        {
                            // Only the first dataLen bytes are written, so a dataLen of 0 or -1
                            // writes nothing.
                            if (block.dataLen > 0 && block.fileData != null && block.dataLen <= block.fileData.Length)
                            {

                                file.fs.Write(block.fileData, 0, block.dataLen);
                                file.currentIndex += block.fileData.Length;
                            }
                            // On end of file, a dataLen of -1 marks a cancelled upload, whose file
                            // and context are discarded. Any other value completes the upload and
                            // raises OnFileReceiveComplete with a null exception.
                            if (block.isEOF)
                            {
                                file.CloseStream();
                                if (block.dataLen == -1)
                                {
                                    file.fileStart.targetUsers.Clear();
                                    File.Delete(file.encryptedFilePath);
                                    activeFiles.Remove(file);
                                }
                                else
                                {
                                    OnFileReceiveComplete?.Invoke(this, new CFCFileArgs(file.fileStart, null));
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns at once if there is no target or the target's role lacks ReceiveFiles. Otherwise
        /// it clears old aborts and starts the transfer on a below-normal-priority thread.
        /// </summary>
        public void SendFile(CFCHubFileContext context, CFC_User targetUser)
        {
            if(targetUser == null)
            {
                return;
            }

            if (targetUser.User_Details.Role != null
                && !targetUser.User_Details.Role.Features.HasFlag(Intel.CFC.ModeratedMeetings.Features.ReceiveFiles))
            {
                return;
            }

            lock (sendAbortList)
            {
                // An abort of an earlier send of this file to this user must not stop this one.
                var abortKey = AbortKey(context.fileStart.fileId, targetUser);
                sendAbortList.RemoveAll(x => x == abortKey);
            }

            var thread = ThreadManager.Instance.CreateThread(SendFileEx, "Send File");
            thread.Priority = System.Threading.ThreadPriority.BelowNormal;
            // SendFileEx unpacks this array by position: the context first, then the user.
            thread.Start(new object[] { context, targetUser });
        }
        /// <summary>
        /// Sends a start command, then blocks of up to 64000 decrypted bytes, each followed by an
        /// echo index command. The counter is registered first and removed at the end, even after a
        /// logged exception.
        /// </summary>
        void SendFileEx(object startInfo)
        {
            var fidx = new CFCFilexFerIndex();
            fidx.IndexId = Guid.NewGuid();
            lock (sendIndexes)
            {
                sendIndexes.Add(fidx);
            }

            try
            {
                var context = (startInfo as object[])[0] as CFCHubFileContext;
                var targetUser = (startInfo as object[])[1] as CFC_User;
                // One buffer is reused for every block; dataLen tells how much of it is valid.
                byte[] contents = new byte[64000];

                using (var cs = context.CreateCryptoReadStream())
                {
                    var fileStart = context.fileStart;
                    targetUser.SendCommand(fileStart.ToCommand());

                    long amtRead = 0;
                    // Starts above zero so that a pass which only sleeps does not trigger the
                    // end-of-file break.
                    int read = System.Int32.MaxValue;
                    try
                    {
                        while (true)
                        {
                            // Sends only while fewer than 3 blocks are unconfirmed. With
                            // CurrentBlockIndex 5 and LastReceivedBlockIndex 2 the thread sleeps
                            // 50 ms, and a recorded echo of 3 lets the next block go.
                            if (fidx.CurrentBlockIndex - fidx.LastReceivedBlockIndex < 3)
                            {
                                read = cs.Read(contents, 0, contents.Length);
                                amtRead += read;

                                var block = new CFCFileBlock();
                                block.fileData = contents;
                                block.dataLen = read;
                                block.fileId = fileStart.fileId;
                                // The final read of 0 still produces a block, with dataLen 0 and
                                // isEOF set, before the loop ends.
                                block.isEOF = read <= 0;
                                targetUser.SendCommand(block.ToCommand());
                                fidx.CurrentBlockIndex++;
                                // The echo carries the count just incremented, so the first block
                                // is echoed as 1.
                                var echo = new CFCEchoIndexCommand { Index = fidx.CurrentBlockIndex, IndexSource = fidx.IndexId };
                                targetUser.SendCommand(echo.ToCommand());
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(50);
                            }
                            if (read <= 0) break;
                            // The abort is checked after every pass, including sleeping ones, and
                            // ends the loop without sending an end-of-file block.
                            lock (sendAbortList)
                            {
                                // The abort is used up by the send it stops.
                                if (sendAbortList.Remove(AbortKey(fileStart.fileId, targetUser))) break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.Instance.LogException("File Transfer", ex);
                    }
                    cs.Close();
                }

            }
            catch (Exception ex)
            {
                LogManager.Instance.LogException("File Transfer", ex);
            }
            lock (sendIndexes)
            {
                sendIndexes.Remove(fidx);
            }
        }
    }


    /// <summary>
    /// Holds an upload on disk only in encrypted form, using an AES-256 CBC key and IV generated
    /// per instance and kept only in memory.
    /// </summary>
    public class CFCHubFileContext : CFCFileContext
    {
        public string encryptedFilePath { get; set; }
        RijndaelManaged AES = new RijndaelManaged();

        public CFCHubFileContext() : base()
        {
            AES.Padding = PaddingMode.PKCS7;
            AES.Mode = CipherMode.CBC;
            AES.KeySize = 256;
            AES.BlockSize = 128;
            
            AES.GenerateIV();
            AES.GenerateKey();


        }
        /// <summary>
        /// Sets fs to an encrypting stream over a new or truncated file; ProcessFileCommand checks
        /// fs to see whether the upload is still open.
        /// </summary>
        public void CreateCryptoWriteStream(string filename)
        {
            CryptoStream cs = new CryptoStream(new FileStream(filename, FileMode.Create), AES.CreateEncryptor(), CryptoStreamMode.Write);
            this.fs = cs;
        }

        /// <summary>
        /// Each call opens its own decrypting reader with FileShare.Read, so several sends of the
        /// same file can read it at once.
        /// </summary>
        public CryptoStream CreateCryptoReadStream()
        {
            return new CryptoStream(new FileStream(this.encryptedFilePath, FileMode.Open, FileAccess.Read, FileShare.Read), AES.CreateDecryptor(), CryptoStreamMode.Read);
        }

        /// <summary>
        /// Call this only while fs holds the stream from CreateCryptoWriteStream. FlushFinalBlock
        /// writes the last padded block, and setting fs to null makes later blocks and
        /// ClearActiveFiles skip this context.
        /// </summary>
        public void CloseStream()
        {
            ((CryptoStream)this.fs).FlushFinalBlock();
            this.fs.Close();
            this.fs = null;
        }

    }
    /// <summary>
    /// CurrentBlockIndex counts blocks sent; LastReceivedBlockIndex is the highest count recorded
    /// through UpdateFileIndex.
    /// </summary>
    public class CFCFilexFerIndex
    {
        public Guid IndexId { get; set; }
        public long CurrentBlockIndex { get; set; }
        public long LastReceivedBlockIndex { get; set; }
    }

    public class CFCFileArgs : EventArgs
    {
        public CFCFileArgs()
        {

        }

        /// <summary>
        /// The exception is null when these args are raised for a completed upload.
        /// </summary>
        public CFCFileArgs(CFCFileStart startInfo, Exception ex)
        {
            fileStart = startInfo;
            exception = ex;
        }
        public CFCFileStart fileStart { get; set; }
        public Exception exception { get; set; }
    }

    public class CFCFileProgressArgs : EventArgs
    {
        public CFCFileProgressArgs()
        {

        }

        public CFCFileProgressArgs(CFCFileStart startInfo, long idx)
        {
            fileStart = startInfo;
            currentIndex = idx;
        }
        public long currentIndex { get; set; }
        public CFCFileStart fileStart { get; set; }
    }
}
