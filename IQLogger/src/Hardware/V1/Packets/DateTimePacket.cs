/*
 * Request that sends the host's local date and time, captured when the packet is constructed, as
 * eight bytes: month, day, two-byte year and four-byte seconds since midnight.
 */
using System;
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class DateTimePacket : V1RequestPacket
    {
        public DateTimePacket()
            : base(V1Packet.DATE_TIME_PACKET)
        {
            DateTime now = DateTime.Now;
            Month = (byte)now.Month;
            Day = (byte)now.Day;
            Year = (ushort)now.Year;
            // Example: 13:05:30 gives 13*3600 + 5*60 + 30 = 47130.
            Time = (uint)(now.Hour * 60 * 60 + now.Minute * 60 + now.Second);
        }

        public byte Month { get; set; }

        public byte Day { get; set; }

        public ushort Year { get; set; }

        public uint Time { get; set; }

        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(Month);
            writer.Write(Day);
            writer.Write(Year);
            writer.Write(Time);
        }
    }
}
