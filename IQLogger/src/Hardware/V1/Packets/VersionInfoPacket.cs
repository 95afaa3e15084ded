/*
 * Parses a four-byte firmware version, major, minor and two-byte revision, into static properties
 * shared by all instances, then reports it in the connection status text and stores it on the
 * mouse as major.minor.revision.
 */
using System.IO;

namespace IQLogger.Hardware.V1.Packets
{
    public class VersionInfoPacket : V1Packet
    {
        public VersionInfoPacket(byte type, BinaryReader reader)
            : base(type)
        {
            Major = reader.ReadByte();
            Minor = reader.ReadByte();
            Revision = reader.ReadUInt16();
        }

        public static byte Major { get; set; }

        public static byte Minor { get; set; }

        public static ushort Revision { get; set; }

        public override void Process(V1Mouse mouse)
        {
            string firmVer = string.Format("{0}.{1}.{2}", Major, Minor, Revision);
            mouse.FireConnectionStatusEvent(null, string.Format("{0} (Firmware version {1}.{2}.{3})", mouse.BluetoothDevice, Major, Minor, Revision));
            mouse.FirmwareVersion = firmVer;
        }
    }
}
