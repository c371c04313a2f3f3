using System;
using System.Collections.Generic;
using WsCommands;
using Xunit;

namespace Program.Tests
{
    public class WsCommandsTests
    {
        private static T RoundTrip<T>(T msg, MessageWrapper.MessageType type) where T : BaseMessage
        {
            string text = MessageWrapper.serialize(msg);
            Assert.Equal(type, MessageWrapper.getMessageType(text));
            return MessageWrapper.deserialize<T>(text);
        }

        [Fact]
        public void EachMessageTypeSurvivesTheWire()
        {
            Assert.Equal(7, RoundTrip(new MessageStream(true, 7, false, true), MessageWrapper.MessageType.START_STOP_STREAM).streamId);
            var words = new List<AsrSdkWord> { new AsrSdkWord { Text = "да", EndSentence = AsrSdkWord.TypeOfStops.STOP_DOT } };
            MessageText text = RoundTrip(new MessageText("да", 3, true, words), MessageWrapper.MessageType.TEXT);
            Assert.Equal(AsrSdkWord.TypeOfStops.STOP_DOT, text.words[0].EndSentence);
            Assert.True(text.isFinal);
            Assert.False(RoundTrip(new MessagePing("p", false), MessageWrapper.MessageType.PING).isTransportPing);
            Assert.Equal("всё", RoundTrip(new MessageForUser("всё"), MessageWrapper.MessageType.FOR_USER).text);
            Assert.Equal(MessageMikeLevel.MikeLevel.LoudSpeech, RoundTrip(new MessageMikeLevel(MessageMikeLevel.MikeLevel.LoudSpeech), MessageWrapper.MessageType.MIKE_LEVEL).level);
            var pd = new ProtectionData { m_CountOfLicenses = 2, m_LicenseType = ProtectionData.ProtectionLicenseType.PLT_TRIAL };
            Assert.Equal(2, RoundTrip(new MessageLicense(pd), MessageWrapper.MessageType.LICENSE).protectionData.m_CountOfLicenses);
            Assert.Equal(ProtectionData.ProtectionLicenseType.PLT_TRIAL, RoundTrip(new MessageReady(pd), MessageWrapper.MessageType.READY).protectionData.m_LicenseType);
            Assert.Equal(40, RoundTrip(new MessageState(1, 40), MessageWrapper.MessageType.STATE).queueSizePercents);
        }

        [Fact]
        public void AnUnknownTypeCodeRaises()
        {
            Assert.Throws<ApplicationException>(() => MessageWrapper.getMessageType("1{}"));
            Assert.Throws<ApplicationException>(() => MessageWrapper.getMessageType(":{}"));
        }
    }
}
