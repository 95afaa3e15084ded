/*
 * Parses a magnetic field reading of three floats, 12 bytes in order R1, R2, R3; processing stores
 * the packet on the mouse as its latest magnetic field reading.
 */
using System.IO;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// Magnetic field readings.
    /// </summary>
    public class MagneticFieldPacket : PrototypePacket
    {
        public MagneticFieldPacket(byte major, byte minor, BinaryReader reader)
            : base(major, minor)
        {
            R1 = reader.ReadSingle();
            R2 = reader.ReadSingle();
            R3 = reader.ReadSingle();
        }

        /// <summary>
        /// Reads nothing from the stream and leaves R1 to R3 at 0, so a derived class can be built
        /// without consuming bytes.
        /// </summary>
        protected MagneticFieldPacket(byte major, byte minor)
            : base(major, minor)
        {
        }

        public float R1 { get; set; }

        public float R2 { get; set; }

        public float R3 { get; set; }

        public override void Process(PrototypeMouse mouse)
        {
            mouse.MagneticField = this;
        }

        public override string ToString()
        {
            return string.Format("Magnetic Field ({0:0}, {1:0}, {2:0})", R1, R2, R3);
        }
    }
}
