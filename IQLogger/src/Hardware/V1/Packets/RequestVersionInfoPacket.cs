/*
 * Request with an empty payload, sent first after connecting by V1Mouse, before the date and time.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class RequestVersionInfoPacket : V1RequestPacket
    {
        public RequestVersionInfoPacket()
            : base(V1Packet.REQUEST_VERSION_INFO_PACKET)
        {
        }

        public override void Serialize(BinaryWriter writer)
        {
        }
    }
}
