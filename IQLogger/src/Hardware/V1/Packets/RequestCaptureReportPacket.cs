/*
 * Request carrying a feature index as a two-byte payload; V1Mouse.RequestCaptureReport builds and
 * sends it with the caller's index.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class RequestCaptureReportPacket : V1RequestPacket
    {
        public RequestCaptureReportPacket(ushort featureIndex)
            : base(V1Packet.REQUEST_CAPTURE_REPORT_PACKET)
        {
            FeatureIndex = featureIndex;
        }

        public ushort FeatureIndex { get; set; }

        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(FeatureIndex);
        }
    }
}
