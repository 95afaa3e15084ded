/*
 * Base for packets from the prototype device. ConstructPacket picks a concrete packet type from
 * the major byte, and for major 0x18 also from the minor byte, then lets that type's constructor
 * read its fields from a BinaryReader over the data. Each packet records its local creation time.
 */
using System;
using System.IO;
using IQLogger.Hardware.Prototype.Packets;

namespace IQLogger.Hardware.Prototype
{
    public abstract class PrototypePacket : Packet
    {
        public abstract void Process(PrototypeMouse mouse);
        protected PrototypePacket(byte major, byte minor)

        {
            Major = major;
            Minor = minor;
            Timestamp = DateTime.Now;
        }

        public byte Major { get; set; }

        public byte Minor { get; set; }

        public DateTime Timestamp { get; }

        public override void Process(Mouse mouse)
        {
            // The cast throws InvalidCastException if the packet is handed any other Mouse
            // subclass.
            Process((PrototypeMouse)mouse);
        }

        public static Packet ConstructPacket(byte major, byte minor, byte[] data)
        {
            // The reader and stream are disposed once the packet constructor returns, so a
            // constructor must read all it needs before then.
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryReader br = new BinaryReader(stream))
                {
                    return ConstructPacket(major, minor, br);               
                }
            }
        }

        public static Packet ConstructPacket(byte major, byte minor, BinaryReader reader)
        {
            switch (major)
            {
                case 0x1:
                    return new AccelerometerPacket(major, minor, reader);

                case 0x3:
                    return new TimePacket(major, minor, reader);
                case 0x4:
                    return new MagneticFieldPacket(major, minor, reader);

                case 0x5:
                    return new GyroscopePacket(major, minor, reader);

                case 0x11:
                    return new CompositePacket(major, minor, reader);

                case 0x18:
                    // Minor 0 is a sensor contact packet, 4 a button packet, and every other minor
                    // a status packet.
                    switch (minor)
                    {
                        case 0x0:
                            return new SensorContactPacket(major, minor, reader);
                        case 0x04:
                            return new ButtonPacket(major, minor, reader);
                        default:
                            return new StatusPacket(major, minor, reader);
                    }
                case 0x19:
                    return new SurfacePositionPacket(major, minor, reader);

                case 0x1B:
                    return new OrientationQuaternionPacket(major, minor, reader);

                case 0x1C:
                    return new OrientationAnglePacket(major, minor, reader);

                default:
                    // An unknown major throws; Mouse's reader counts this toward its ten-exception
                    // limit.
                    throw new NotSupportedException("Unsupported Major " + major);
            }
        }
    }
}
