/*
 * Request with an empty payload, sent by V1Mouse right after starting a new logging session.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class ResetDepthPacket : V1RequestPacket
    {
        public ResetDepthPacket()
            : base(V1Packet.RESET_DEPTH_PACKET)
        {
        }

        public override void Serialize(BinaryWriter writer)
        {
        }
    }
}
