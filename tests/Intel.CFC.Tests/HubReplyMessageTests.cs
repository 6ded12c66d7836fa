/*
 * Round-trips HubReplyMessage through ToBytes and its byte constructor. The first four bytes hold
 * the message type, and data is the payload after BroadcastMessage.HeaderLen bytes. A reply with
 * args reads back with args set, and a reply without args is header-only and reads back with null
 * args.
 */
using System;
using Intel.CFC.EnterpriseServer;
using Xunit;

namespace Intel.CFC.Tests
{
    public class HubReplyMessageTests
    {
        [Fact]
        public void AReplyComesBackWithItsTypeAndArgs()
        {
            var bytes = new HubReplyMessage { args = new PinLookupCompleteArgs() }.ToBytes();

            var back = new HubReplyMessage(bytes);

            Assert.Equal((int)UDPMessageType.HubReply, BitConverter.ToInt32(bytes, 0));
            Assert.True(back.msgType == UDPMessageType.HubReply);
            Assert.NotNull(back.args);
            Assert.Equal(bytes.Length - BroadcastMessage.HeaderLen, back.data.Length);
        }

        [Fact]
        public void AReplyWithoutArgsIsAnEmptyPayloadAndReadsBackAsNull()
        {
            var bytes = new HubReplyMessage().ToBytes();

            Assert.Equal(BroadcastMessage.HeaderLen, bytes.Length);
            Assert.Null(new HubReplyMessage(bytes).args);
        }
    }
}
