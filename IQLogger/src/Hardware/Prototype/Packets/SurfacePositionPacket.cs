/*
 * Parses an 8-byte surface position, X then Y as floats, makes it the mouse's current position and
 * derives the device depth from Y, then fires an event with the new and previous positions.
 */
using System.IO;
using System.Windows;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// X / Y coordinates for the point where the device is touching the surface.
    /// </summary>
    public class SurfacePositionPacket : PrototypePacket
    {
        public SurfacePositionPacket(byte major, byte minor, BinaryReader reader)
            : base(major, minor)
        {
            X = reader.ReadSingle();
            Y = reader.ReadSingle();
        }

        public float X { get; set; }

        public float Y { get; set; }

        public override void Process(PrototypeMouse mouse)
        {
            Point? prevSurfacePosition = mouse.SurfacePosition;
            mouse.SurfacePosition = new Point(X, Y);
            // Example: a Y of 0.25 gives a device depth of -2.5.
            mouse.DeviceDepth = Y * -10;

            mouse.FireSurfacePositionEvent(mouse.SurfacePosition.Value, prevSurfacePosition);

            // Only the first position, when none existed before, resets the initial depth, after
            // DeviceDepth has been set.
            if (!prevSurfacePosition.HasValue)
            {
                mouse.ResetInitialDeviceDepth();
            }
        }

        public override string ToString()
        {
            return string.Format("Position ({0:0.000}, {1:0.000})", X, Y);
        }
    }
}
