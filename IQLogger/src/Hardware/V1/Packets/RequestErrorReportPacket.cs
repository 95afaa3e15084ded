/*
 * Request carrying an error index as a two-byte payload under type REQUEST_ERROR_REPORT_PACKET;
 * the index is stored at construction and written unchanged.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class RequestErrorReportPacket : V1RequestPacket
    {
        public RequestErrorReportPacket(ushort errorIndex)
            : base(V1Packet.REQUEST_ERROR_REPORT_PACKET)
        {
            ErrorIndex = errorIndex;
        }

        public ushort ErrorIndex { get; set; }

        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(ErrorIndex);
        }
    }
}
