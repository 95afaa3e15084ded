/*
 * Parses a device orientation quaternion of four floats, 16 bytes in order Real, X, Y, Z, and
 * makes it the mouse's current orientation. The first packet also becomes the reference
 * orientation, and each update fires an event carrying both the new and the previous orientation.
 */
using System.IO;
using System.Windows.Media.Media3D;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// Quaternion representing the 3D orientation of the device.
    /// </summary>
    public class OrientationQuaternionPacket : PrototypePacket
    {
        public OrientationQuaternionPacket(byte major, byte minor, BinaryReader reader)
            : base(major, minor)
        {
            Real = reader.ReadSingle();
            X = reader.ReadSingle();
            Y = reader.ReadSingle();
            Z = reader.ReadSingle();
        }

        public float Real { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }

        public override void Process(PrototypeMouse mouse)
        {
            if (!mouse.InitialOrientationQuaternion.HasValue)
            {
                // Quaternion takes (x, y, z, w), so the Real value read first on the wire goes in
                // last as W.
                mouse.InitialOrientationQuaternion = new Quaternion(X, Y, Z, Real);
            }

            // Captured before the overwrite so the event receives both values; it is null on the
            // very first packet.
            Quaternion? prevQuaternion = mouse.OrientationQuaternion;
            mouse.OrientationQuaternion = new Quaternion(X, Y, Z, Real);

            mouse.FireOrientationQuaternionEvent(mouse.OrientationQuaternion.Value, prevQuaternion);
        }

        public override string ToString()
        {
            return string.Format("Orientation ({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", Real, X, Y, Z);
        }
    }
}
