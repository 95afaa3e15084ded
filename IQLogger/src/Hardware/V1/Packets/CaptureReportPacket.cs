/*
 * Parses a stored capture from the device and replays it into the mouse state before reporting it
 * as a reading. The 32-byte payload is month, day, two-byte year, four-byte time, depth and
 * quaternion W, X, Y, Z as floats, a two-byte feature index, the button status and a questionable
 * flag. It is acknowledged by echoing its feature index.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class CaptureReportPacket : V1Packet
    {
        public CaptureReportPacket(byte type, BinaryReader reader)
            : base(type)
        {
            Month = reader.ReadByte();
            Day = reader.ReadByte();
            Year = reader.ReadUInt16();
            Time = reader.ReadUInt32();
            Depth = reader.ReadSingle();
            QuaternionW = reader.ReadSingle();
            QuaternionX = reader.ReadSingle();
            QuaternionY = reader.ReadSingle();
            QuaternionZ = reader.ReadSingle();
            FeatureIndex = reader.ReadUInt16();
            ButtonStatus = reader.ReadByte();
            Questionable = reader.ReadByte();
        }

        public byte Month { get; set; }

        public byte Day { get; set; }

        public ushort Year { get; set; }

        public uint Time { get; set; }

        public float Depth { get; set; }

        public float QuaternionW { get; set; }

        public float QuaternionX { get; set; }

        public float QuaternionY { get; set; }

        public float QuaternionZ { get; set; }

        public ushort FeatureIndex { get; set; }

        public byte ButtonStatus { get; set; }

        public byte Questionable { get; set; }

        public override V1RequestPacket GetAcknowledgementPacket()
        {
            return new CaptureReportAcknowledgementPacket(this);
        }

        public override void Process(V1Mouse mouse)
        {
            ProcessDepth(mouse, Depth);
            // Must run before the reading-taken event, because it guarantees OrientationQuaternion
            // and InitialOrientationQuaternion have values; reading .Value on a null would throw.
            ProcessQuaternion(mouse, QuaternionX, QuaternionY, QuaternionZ, QuaternionW);
            ProcessButtonStatus(mouse, ButtonStatus);

            // Fire reading taken
            mouse.FireReadingTakenEvent(FeatureIndex, Depth, mouse.OrientationQuaternion.Value, mouse.InitialOrientationQuaternion.Value, Questionable);
        }
    }
}
