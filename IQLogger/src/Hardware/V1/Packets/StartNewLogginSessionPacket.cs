/*
 * Request with an empty payload; V1Mouse.StartNewLoggingSession sends it and then a depth reset,
 * in that order.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class StartNewLogginSessionPacket : V1RequestPacket
    {
        public StartNewLogginSessionPacket()
            : base(V1Packet.START_NEW_LOGGING_SESSION_PACKET)
        {
        }

        public override void Serialize(BinaryWriter writer)
        {
        }
    }
}
