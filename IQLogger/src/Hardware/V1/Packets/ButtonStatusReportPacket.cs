/*
 * Parses a nine-byte device button report: month, day, two-byte year, four-byte time and the
 * button status byte. Processing decodes only the status byte through ProcessButtonStatus, and the
 * packet is acknowledged by echoing its type.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class ButtonStatusReportPacket : V1Packet
    {
        public ButtonStatusReportPacket(byte type, BinaryReader reader)
            : base(type)
        {
            Month = reader.ReadByte();
            Day = reader.ReadByte();
            Year = reader.ReadUInt16();
            Time = reader.ReadUInt32();
            ButtonStatus = reader.ReadByte();
        }

        public byte Month { get; set; }

        public byte Day { get; set; }

        public ushort Year { get; set; }

        public uint Time { get; set; }

        public byte ButtonStatus { get; set; }

        public override V1RequestPacket GetAcknowledgementPacket()
        {
            return new ClientAcknowledgementPacket(this);
        }

        public override void Process(V1Mouse mouse)
        {
            ProcessButtonStatus(mouse, ButtonStatus);
        }
    }
}
