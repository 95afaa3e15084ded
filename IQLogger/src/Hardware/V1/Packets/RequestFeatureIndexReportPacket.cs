/*
 * Request with an empty payload, sent by V1Mouse.RequestFeatureIndexReport to ask for the current
 * feature index.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class RequestFeatureIndexReportPacket : V1RequestPacket
    {
        public RequestFeatureIndexReportPacket()
            : base(V1Packet.REQUEST_FEATURE_INDEX_PACKET)
        {
        }

        public override void Serialize(BinaryWriter writer)
        {
        }
    }
}
