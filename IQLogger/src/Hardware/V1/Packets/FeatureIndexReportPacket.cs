/*
 * Parses a two-byte feature index from the device and forwards it to the mouse's feature index
 * event; no acknowledgement is sent.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class FeatureIndexReportPacket : V1Packet
    {
        public FeatureIndexReportPacket(byte type, BinaryReader reader)
            : base(type)
        {
            FeatureIndex = reader.ReadUInt16();
        }

        public ushort FeatureIndex { get; set; }

        public override void Process(V1Mouse mouse)
        {
            mouse.FireFeatureIndexEvent(FeatureIndex);
        }
    }
}
