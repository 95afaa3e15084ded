/*
 * Acknowledges a received capture report by sending back its FeatureIndex as a two-byte payload;
 * V1Mouse.ReadPacket creates and sends it automatically through GetAcknowledgementPacket.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class CaptureReportAcknowledgementPacket : V1RequestPacket
    {
        public CaptureReportAcknowledgementPacket(CaptureReportPacket captureReportPacket)
            : base(V1Packet.REQUEST_CAPTURE_REPORT_ACKNOWLEDGEMENT_PACKET)
        {
            CaptureIndex = captureReportPacket.FeatureIndex;
        }

        public ushort CaptureIndex { get; set; }

        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(CaptureIndex);
        }
    }
}
