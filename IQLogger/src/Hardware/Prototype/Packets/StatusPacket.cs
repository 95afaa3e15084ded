/*
 * Parses a two-byte signed status and, on processing, files the packet in the mouse's Status
 * dictionary under its Minor key, replacing the earlier packet with that key; ButtonPacket reads
 * that entry as the previous state.
 */
using System.IO;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// Status and diagnostic information.
    /// </summary>
    public class StatusPacket : PrototypePacket
    {
        public StatusPacket(byte major, byte minor, BinaryReader reader)
            : base(major, minor)
        {
            Status = reader.ReadInt16();
        }

        public short Status { get; set; }

        public override void Process(PrototypeMouse mouse)
        {
            mouse.Status[Minor] = this;
        }

        public override string ToString()
        {
            return string.Format("Status ({0}, {1})", Minor, Status);
        }
    }
}
