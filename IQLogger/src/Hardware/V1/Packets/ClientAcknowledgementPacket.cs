/*
 * Generic acknowledgement whose one-byte payload is the type of the packet acknowledged; button,
 * debug and error reports return it from GetAcknowledgementPacket.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class ClientAcknowledgementPacket : V1RequestPacket
    {
        public ClientAcknowledgementPacket(V1Packet packetReceived)
            : base(V1Packet.ACKNOWLEDGEMENT_PACKET)
        {
            ReceivedMessageType = packetReceived.Type;
        }

        public byte ReceivedMessageType { get; set; }

        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(ReceivedMessageType);
        }
    }
}
