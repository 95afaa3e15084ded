/*
 * Parses a prototype accelerometer reading of three floats, 12 bytes read in order R1, R2, R3, and
 * on processing stores the whole packet on the mouse as its latest accelerometer reading,
 * replacing any earlier one; ToString rounds each value to one decimal.
 */
using System.IO;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// Accelerometer readings.
    /// </summary>
    public class AccelerometerPacket : PrototypePacket
    {
        public AccelerometerPacket(byte major, byte minor, BinaryReader reader)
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
            mouse.Accelerometer = this;
        }

        public override string ToString()
        {
            return string.Format("Accelerometer ({0:0.0}, {1:0.0}, {2:0.0})", R1, R2, R3);
        }
    }
}
