/*
 * Parses the device's one-byte acknowledgement of a host message type; processing ignores it and
 * no acknowledgement is sent back.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class DeviceAcknowledgementPacket : V1Packet
    {
        public DeviceAcknowledgementPacket(byte type, BinaryReader reader)
            : base(type)
        {
            ReceivedMessageType = reader.ReadByte();
        }

        public byte ReceivedMessageType { get; set; }

        public override void Process(V1Mouse mouse)
        {
        }
    }
}
