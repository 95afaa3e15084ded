/*
 * Parses a four-byte float time value; Process ignores it, but reading it still advances the
 * stream so a following sub-packet in a composite starts at the right byte.
 */
using System.IO;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// Time in seconds since power up.
    /// </summary>
    public class TimePacket : PrototypePacket
    {
        public TimePacket(byte major, byte minor, BinaryReader reader)
            : base(major, minor)
        {
            Time = reader.ReadSingle();
        }

        public float Time { get; set; }

        public override void Process(PrototypeMouse mouse)
        {
        }

        public override string ToString()
        {
            return string.Format("Time ({0})", Time);
        }
    }
}
