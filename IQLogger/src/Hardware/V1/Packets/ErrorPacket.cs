/*
 * Parses a device error, logs its code and index, and shows the user one message chosen from the
 * bits set in the code. The 12-byte payload is month, day, two-byte year, four-byte time, a
 * two-byte error code and a two-byte error index. Each lookup key is a single bit, so the code is
 * treated as a bit mask; when no key matches, a generic message with key 0 is raised instead. The
 * packet is acknowledged by echoing its type.
 */
using System.Collections.Generic;
using System.IO;
using IQLogger.Utilities;

namespace IQLogger.Hardware.V1.Packets
{
    public class ErrorPacket : V1Packet
    {
        /// <summary>
        /// Keys are single-bit flags from 1 to 2048, covering bits 0 to 11 of the error code.
        /// </summary>
        private readonly static Dictionary<int, string> ErrorMessageLookup = new Dictionary<int, string>()
        {
            { 1, "Error recieved from mouse; IMU Failure.\r\nPlease contact Velvalio for assistance."},
            { 2, "Error recieved from mouse; Encoder Failure.\r\nPlease contact Velvalio for assistance."},
            { 4, "Error recieved from mouse; EEPROM Transaction Failure.\r\nPlease contact Velvalio for assistance."},
            { 8, "Error recieved from mouse; UART Transaction Failure.\r\nPlease contact Velvalio for assistance."},
            { 16, "Error recieved from mouse; Critical Component Failure.\r\nPlease contact Velvalio for assistance."},
            { 32, "Error recieved from mouse; Data request denied.\r\nPlease contact Velvalio for assistance."},
            { 64, "Error recieved from mouse; UART bad checksum.\r\nPlease contact Velvalio for assistance."},
            { 128, "Error recieved from mouse;SPI transaction failure.\r\nPlease contact Velvalio for assistance."},
            { 256, "Error recieved from mouse; I2C transaction failure.\r\nPlease contact Velvalio for assistance."},
            { 512, "Error recieved from mouse; Battery warning over temperature.\r\nPlease let IQ-Logger cool before use - if problem persists, please contact Velvalio."},
            { 1024, "Error recieved from mouse; Battery warning under temperature.\r\nPlease warm IQ-Logger before use - if problem persists, please contact Velvalio."},
            { 2048, "Error recieved from mouse; Battery critical temperature.\r\nPlease remove from current environment - if problem persists, please contact Velvalio."}
        };

        public ErrorPacket(byte type, BinaryReader reader)
            : base(type)
        {
            Month = reader.ReadByte();
            Day = reader.ReadByte();
            Year = reader.ReadUInt16();
            Time = reader.ReadUInt32();
            Error = reader.ReadInt16();
            ErrorIndex = reader.ReadUInt16();
        }

        public byte Month { get; set; }

        public byte Day { get; set; }

        public ushort Year { get; set; }

        public uint Time { get; set; }

        public short Error { get; set; }

        public ushort ErrorIndex { get; set; }

        public override V1RequestPacket GetAcknowledgementPacket()
        {
            return new ClientAcknowledgementPacket(this);
        }

        public override void Process(V1Mouse mouse)
        {
            LoggingUtil.LogError(string.Format("Error Packet received: Code={0}, Index={1}", Error, ErrorIndex));
            if (!GenerateKnownMessageBoxEvent(mouse))
            {
                mouse.MessageBoxEvent(0, "Error recieved from mouse; unknown Error.\r\nIf problem persists, please contact Velvalio.");
            }
        }

        /// <summary>
        /// Stops at the first key whose bit is set, so one message appears even when several bits
        /// are set. Example: Error 6 sets bits 2 and 4, and whichever of those keys the enumeration
        /// reaches first is shown. Returns false when Error has none of the twelve bits, such as 0.
        /// </summary>
        private bool GenerateKnownMessageBoxEvent(V1Mouse mouse)
        {
            bool foundError = false;
            foreach (var item in ErrorMessageLookup)
            {
                // Overwritten on each pass; it stays true only because the loop breaks right after
                // a match.
                foundError = ((this.Error & item.Key) == item.Key);
                if (foundError)
                {
                    mouse.MessageBoxEvent(item.Key, item.Value);
                    break;
                }
            }

            return foundError;
        }
    }
}
