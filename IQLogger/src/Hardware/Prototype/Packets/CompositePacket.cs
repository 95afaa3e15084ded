/*
 * Parses a packet that bundles several prototype sub-packets, each framed as a major byte, a minor
 * byte and a body, reading until the stream ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IQLogger.Hardware.Prototype.Packets
{
    /// <summary>
    /// Packet to represent combination sensor reading packets for the given time
    /// </summary>
    public class CompositePacket : PrototypePacket
    {
        public CompositePacket(byte major, byte minor, BinaryReader reader)
            : base(major, minor)
        {
            this.Readings = new List<Packet>();
            // The loop relies on BaseStream exposing Position and Length; an empty remainder
            // leaves Readings empty, so Process does nothing and ToString gives [].
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                byte packetMajor = reader.ReadByte();
                byte packetMinor = reader.ReadByte();

                this.Readings.Add(PrototypePacket.ConstructPacket(packetMajor, packetMinor, reader));
            }
        }

        public IList<Packet> Readings { get; set; }

        public override void Process(PrototypeMouse mouse)
        {
            // Sub-packets are processed in received order, over a copy of the list.
            this.Readings.ToList().ForEach(x => x.Process(mouse));
        }

        public override string ToString()
        {
            return "[" + string.Join(", ", this.Readings) + "]";
        }
    }
}
