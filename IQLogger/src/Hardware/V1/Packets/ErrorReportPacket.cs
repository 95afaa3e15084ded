/*
 * Error report with the same 12-byte layout, logging, messages and acknowledgement as ErrorPacket.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class ErrorReportPacket : ErrorPacket
    {
        public ErrorReportPacket(byte type, BinaryReader reader)
            : base(type, reader)
        {
        }
    }
}
