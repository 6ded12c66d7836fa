/*
 * Checks how CFC commands are framed on a loopback TCP pair: the participant sends typed commands,
 * and the hub side reads each frame with CFCCommand.ReadCommand and turns it back into its type.
 * The first test sends one command of each kind in order and checks that every field comes back.
 * The second test sends from four threads through a stream that splits each write, and checks that
 * frames never mix. The last two tests feed broken frames and short binary bodies, and expect the
 * exception named for each case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Intel.CFC.ModeratedMeetings;
using Intel.CFC.Protocol;
using Xunit;

namespace Intel.CFC.Tests
{
    public class CommandFramingTests
    {
        [Fact]
        public void CommandsOfEveryKindArriveWithTheirValues()
        {
            var (participant, hub) = Loopback.Connect();
            var fileId = Guid.NewGuid();
            var source = Guid.NewGuid();

            participant.SendCommand(new CFCMessage { Subject = "Agenda", Message = "Slides at ten" }.ToCommand());
            participant.SendCommand(new CFCAuthRequest { username = "Ann Lee", hostname = "room-pc", AuthTokenType = AuthTokenType.Intel, AuthToken = "t0k3n", MeetingId = fileId }.ToCommand());
            // fileData holds four bytes but dataLen says three, so the assert below expects only
            // the first three bytes, 7, 8 and 9, to come back.
            participant.SendCommand(new CFCFileBlock { fileId = fileId, isEOF = true, dataLen = 3, fileData = new byte[] { 7, 8, 9, 10 } }.ToCommand());
            participant.SendCommand(new CFCEchoIndexCommand { isEcho = true, IndexSource = source, Index = 42 }.ToCommand());
            participant.SendCommand(new CFCViewerStop().ToCommand());
            // The moderator role with every feature goes with the first user, and the second user
            // has no role, so the round trip must keep a full Features value and also a null Role.
            var moderator = new Role(2, "Moderator");
            moderator.ActivateAllFeatures();
            participant.SendCommand(new CFCConnectedUsers { Users = new List<UserDetails> { new UserDetails { uniqueId = source, Role = moderator }, new UserDetails { uniqueId = fileId } } }.ToCommand());

            var message = CFCCommand.ReadCommand(hub);
            // Frames arrive in the order they were sent, so the first read is the message command;
            // its id and both of its strings are checked.
            Assert.Equal(0x05000000, message.CommandId);
            Assert.Equal("Slides at ten", message.To_CFCMessage().Message);
            Assert.Equal("Agenda", message.To_CFCMessage().Subject);

            var auth = CFCCommand.ReadCommand(hub).To_CFCAuthRequest();
            Assert.Equal("Ann Lee", auth.username);
            Assert.Equal("room-pc", auth.hostname);
            Assert.Equal(AuthTokenType.Intel, auth.AuthTokenType);
            Assert.Equal("t0k3n", auth.AuthToken);
            Assert.Equal(fileId, auth.MeetingId);

            var block = CFCCommand.ReadCommand(hub).To_CFCFileBlock();
            Assert.Equal(fileId, block.fileId);
            Assert.True(block.isEOF);
            // Only dataLen bytes are carried, so the fourth byte, 10, is dropped.
            Assert.Equal(new byte[] { 7, 8, 9 }, block.fileData);

            var echo = CFCCommand.ReadCommand(hub).To_CFCEchoIndexCommand();
            Assert.True(echo.isEcho);
            Assert.Equal(source, echo.IndexSource);
            Assert.Equal(42, echo.Index);

            var stop = CFCCommand.ReadCommand(hub);
            // The viewer-stop command has no fields, so its frame carries an empty body.
            Assert.Equal(0x02000002, stop.CommandId);
            Assert.Empty(stop.Data);

            var users = CFCCommand.ReadCommand(hub).To_CFCConnectedUsers().Users;
            Assert.Equal(new[] { source, fileId }, users.Select(x => x.uniqueId));
            Assert.Equal("Moderator", users[0].Role.Name);
            // Features must come back equal to the moderator's value, and that value must include
            // SendFiles and UpdateUsername, so ActivateAllFeatures is shown to set those bits.
            Assert.True(users[0].Role.Features == moderator.Features && moderator.Features.HasFlag(Features.SendFiles | Features.UpdateUsername));
            Assert.Null(users[1].Role);
        }

        [Fact]
        public void CommandsSentFromSeveralThreadsArriveAsWholeFrames()
        {
            var (participant, hub) = Loopback.Connect();
            // Every write now reaches the socket in two halves with a pause between them, which
            // leaves room for another thread's bytes to land in the middle unless SendCommand
            // keeps each frame whole.
            participant.stream = new SplittingStream(participant.stream);
            // Each of the four threads fills its 2000-byte payload with its own id, 1 to 4, and
            // sends 10 commands, so 40 frames arrive in all.
            var senders = Enumerable.Range(1, 4).Select(id => new Thread(() =>
            {
                for (int i = 0; i < 10; i++)
                {
                    participant.SendCommand(new CFCViewerDataCommand { Data = Enumerable.Repeat((byte)id, 2000).ToArray() }.ToCommand());
                }
            })).ToList();
            senders.ForEach(x => x.Start());

            for (int i = 0; i < 40; i++)
            {
                var command = CFCCommand.ReadCommand(hub);
                Assert.Equal(0x02000003, command.CommandId);
                Assert.Equal(2000, command.Data.Length);
                // Every byte must equal the first byte of its frame, so a frame that mixed bytes
                // from two senders, such as 1s followed by 3s, fails here.
                Assert.All(command.Data, b => Assert.Equal(command.Data[0], b));
            }
            // The joins come after the 40 reads; a sender blocked on a full socket buffer can
            // finish only once the hub has read.
            senders.ForEach(x => x.Join());
        }

        /// <summary>
        /// A stream whose writes are not atomic: each goes out in two halves with a pause between.
        /// </summary>
        private class SplittingStream : Stream
        {
            private readonly Stream inner;

            public SplittingStream(Stream inner)
            {
                this.inner = inner;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                // The count is split as count / 2 and the rest, so a write of 7 bytes goes out as
                // 3 bytes, then a 2 ms pause, then 4 bytes.
                inner.Write(buffer, offset, count / 2);
                Thread.Sleep(2);
                inner.Write(buffer, offset + count / 2, count - count / 2);
            }

            public override void Flush() { inner.Flush(); }
            public override int Read(byte[] buffer, int offset, int count) { return inner.Read(buffer, offset, count); }
            /// <summary>
            /// Only reading, writing and flushing are passed on to the inner stream; length,
            /// position and seeking throw, as they do on the network stream it wraps.
            /// </summary>
            public override bool CanRead { get { return true; } }
            public override bool CanWrite { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }

        [Fact]
        public void MalformedFramesAreRefused()
        {
            var (participant, hub) = Loopback.Connect();
            // Only an 8-byte header is written, a command id followed by a length of -1.
            // ReadCommand must reject the negative length with InvalidDataException rather than
            // try to read a body.
            participant.stream.Write(BitConverter.GetBytes(0x05000000).Concat(BitConverter.GetBytes(-1)).ToArray(), 0, 8);
            Assert.Throws<InvalidDataException>(() => CFCCommand.ReadCommand(hub));

            var (closing, reader) = Loopback.Connect();
            // The header declares 100 body bytes, but only 10 follow before the sender closes, so
            // the read must end with EndOfStreamException instead of returning a short body.
            closing.stream.Write(BitConverter.GetBytes(0x05000000).Concat(BitConverter.GetBytes(100)).Concat(new byte[10]).ToArray(), 0, 18);
            closing.stream.Close();
            Assert.Throws<EndOfStreamException>(() => CFCCommand.ReadCommand(reader));

            var (cut, headerReader) = Loopback.Connect();
            // Only 3 bytes of a header arrive before the close.
            cut.stream.Write(new byte[3], 0, 3);
            cut.stream.Close();
            // The read runs on a task with a 5-second limit, so a ReadCommand that waited forever
            // on the cut header fails the test instead of hanging it.
            var read = Task.Run(() => Assert.Throws<EndOfStreamException>(() => CFCCommand.ReadCommand(headerReader)));
            Assert.True(read.Wait(5000));
        }

        [Fact]
        public void BinaryCommandsRejectBodiesShorterThanTheirHeader()
        {
            // Twenty zero bytes are too short for a file block's header.
            Assert.Throws<ArgumentException>(() => CFCFileBlock.FromBytes(new byte[20]));
            var lying = new CFCFileBlock { fileId = Guid.NewGuid(), dataLen = 2, fileData = new byte[2] }.ToBytes();
            // The four bytes at offset 17 are overwritten with 3, which claims one data byte more
            // than the two that follow.
            Array.Copy(BitConverter.GetBytes(3), 0, lying, 17, 4);
            Assert.Throws<ArgumentException>(() => CFCFileBlock.FromBytes(lying));
            // Twenty-four bytes are too short for the echo-index command and for the image
            // response.
            Assert.Throws<ArgumentException>(() => CFCEchoIndexCommand.FromBytes(new byte[24]));
            Assert.Throws<ArgumentException>(() => CFCViewerRequestImageResponse.FromBytes(new byte[24]));
        }
    }
}
