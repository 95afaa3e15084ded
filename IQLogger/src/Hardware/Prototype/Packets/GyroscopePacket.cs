/*
 * Parses a gyroscope reading of three floats, 12 bytes in order R1, R2, R3; processing stores the
 * packet on the mouse as its latest gyroscope reading, and ToString shows whole numbers only.
 */
using System.IO;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// Gyroscope readings.
    /// </summary>
    public class GyroscopePacket : PrototypePacket
    {
        public GyroscopePacket(byte major, byte minor, BinaryReader reader)
            : base(major, minor)
        {
            R1 = reader.ReadSingle();
            R2 = reader.ReadSingle();
            R3 = reader.ReadSingle();
        }

        public float R1 { get; set; }

        public float R2 { get; set; }

        public float R3 { get; set; }

        public override void Process(PrototypeMouse mouse)
        {
            mouse.Gyroscope = this;
        }

        public override string ToString()
        {
            return string.Format("Gyroscope ({0:0}, {1:0}, {2:0})", R1, R2, R3);
        }
    }
}
