/*
 * Request packet with type BOOTLOADER_PACKET and an empty payload, sent by
 * V1Mouse.EnterBootloader.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class BootloaderPacket : V1RequestPacket
    {
        public BootloaderPacket()
            : base(V1Packet.BOOTLOADER_PACKET)
        {
        }

        public override void Serialize(BinaryWriter writer)
        {
        }
    }
}
