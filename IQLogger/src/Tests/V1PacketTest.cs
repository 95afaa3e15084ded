/*
 * Checks that V1Packet.ConstructPacket picks the packet class from the message-type byte, and that
 * packet fields are decoded big-endian.
 */
using System;
using IQLogger.Hardware.V1;
using IQLogger.Hardware.V1.Packets;
using IQLogger.Utilities;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class V1PacketTest
    {
        [TestCase(5, typeof(DeviceAcknowledgementPacket))]
        [TestCase(6, typeof(StreamReportPacket))]
        [TestCase(7, typeof(CaptureReportPacket))]
        [TestCase(8, typeof(BatteryStatusPacket))]
        [TestCase(9, typeof(ErrorPacket))]
        [TestCase(10, typeof(DebugReportPacket))]
        [TestCase(12, typeof(ButtonStatusReportPacket))]
        [TestCase(15, typeof(ErrorReportPacket))]
        [TestCase(17, typeof(VersionInfoPacket))]
        public void ConstructsCorrectMessageType(byte messageType, Type expectedType)
        {
            // A zeroed 1024-byte buffer is enough here, because only the type of the resulting
            // packet is checked.
            V1Packet.ConstructPacket(messageType, new byte[1024]).GetType().ShouldBe(expectedType);
        }

        [Test]
        public void ReadsBinaryDataAsBigEndian()
        {
            var buf = new byte[1024];
            // Bytes 00 01 at offsets 2 and 3 give a Year of 1 when read big-endian, while a
            // little-endian read would give 256.
            buf[2] = 0x00;
            buf[3] = 0x01;

            ((CaptureReportPacket) V1Packet.ConstructPacket(7, buf)).Year.ShouldBe((ushort) 1);
        }
    }
}
