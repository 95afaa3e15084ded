/*
 * Parses a two-byte unsigned battery percentage and forwards it to the mouse's battery status
 * event; it requests no acknowledgement, keeping the null default.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class BatteryStatusPacket : V1Packet
    {
        public BatteryStatusPacket(byte type, BinaryReader reader)
            : base(type)
        {
            PercentageRemaining = reader.ReadUInt16();
        }

        public ushort PercentageRemaining { get; set; }

        public override void Process(V1Mouse mouse)
        {
            mouse.FireBatteryStatusEvent(PercentageRemaining);
        }
    }
}
