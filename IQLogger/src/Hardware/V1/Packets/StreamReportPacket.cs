/*
 * Parses a 20-byte live stream report, quaternion W, X, Y, Z then depth as floats, and updates the
 * mouse's depth, surface position and orientation through the shared helpers. Unlike capture
 * reports, it fires no reading event and is not acknowledged.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class StreamReportPacket : V1Packet
    {
        public StreamReportPacket(byte type, BinaryReader reader)
            : base(type)
        {
            QuaternionW = reader.ReadSingle();
            QuaternionX = reader.ReadSingle();
            QuaternionY = reader.ReadSingle();
            QuaternionZ = reader.ReadSingle();
            Depth = reader.ReadSingle();
        }

        public float QuaternionW { get; set; }

        public float QuaternionX { get; set; }

        public float QuaternionY { get; set; }

        public float QuaternionZ { get; set; }

        public float Depth { get; set; }

        public override void Process(V1Mouse mouse)
        {
            ProcessDepth(mouse, Depth);
            ProcessQuaternion(mouse, QuaternionX, QuaternionY, QuaternionZ, QuaternionW);
        }
    }
}
