/*
 * Parses a 41-byte debug report: month, day, two-byte year, four-byte time, then eight floats for
 * depth, yaw, pitch, roll and quaternion W, X, Y, Z, then the button status byte. The packet is
 * acknowledged by echoing its type.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class DebugReportPacket : V1Packet
    {
        public DebugReportPacket(byte type, BinaryReader reader)
            : base(type)
        {
            Month = reader.ReadByte();
            Day = reader.ReadByte();
            Year = reader.ReadUInt16();
            Time = reader.ReadUInt32();
            Depth = reader.ReadSingle();
            Yaw = reader.ReadSingle();
            Pitch = reader.ReadSingle();
            Roll = reader.ReadSingle();
            QuaternionW = reader.ReadSingle();
            QuaternionX = reader.ReadSingle();
            QuaternionY = reader.ReadSingle();
            QuaternionZ = reader.ReadSingle();
            ButtonStatus = reader.ReadByte();
        }

        public byte Month { get; set; }

        public byte Day { get; set; }

        public ushort Year { get; set; }

        public uint Time { get; set; }

        public float Depth { get; set; }

        public float Yaw { get; set; }

        public float Pitch { get; set; }

        public float Roll { get; set; }

        public float QuaternionW { get; set; }

        public float QuaternionX { get; set; }

        public float QuaternionY { get; set; }

        public float QuaternionZ { get; set; }

        public byte ButtonStatus { get; set; }

        public override V1RequestPacket GetAcknowledgementPacket()
        {
            return new ClientAcknowledgementPacket(this);
        }

        /// <summary>
        /// Left empty: a debug report changes no mouse state and fires no event.
        /// </summary>
        public override void Process(V1Mouse mouse)
        {
        }
    }
}
