/*
 * Parses a single float angle, four bytes, and on processing stores the packet as the mouse's
 * latest orientation angle; ToString shows three decimals.
 */
using System.IO;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// Orientation angle in degrees.
    /// </summary>
    public class OrientationAnglePacket : PrototypePacket
    {
        public OrientationAnglePacket(byte major, byte minor, BinaryReader reader)
            : base(major, minor)
        {
            Angle = reader.ReadSingle();
        }

        public float Angle { get; set; }

        public override void Process(PrototypeMouse mouse)
        {
            mouse.OrientationAngle = this;
        }

        public override string ToString()
        {
            return string.Format("Orientation Angle ({0:0.000})", Angle);
        }
    }
}
