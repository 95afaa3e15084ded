/*
 * Base for host-to-device packets: each subclass writes its payload in Serialize, and ToByteArray
 * runs it through a big-endian writer to produce the bytes V1Mouse frames; an empty Serialize
 * gives a zero-length payload.
 */
using System.IO;
using IQLogger.Utilities;

namespace IQLogger.Hardware.V1
{
    public abstract class V1RequestPacket : V1Packet
    {
        protected V1RequestPacket(byte type)
            : base(type)
        {
        }

        public abstract void Serialize(BinaryWriter writer);

        public override void Process(V1Mouse mouse)
        {
            // Requests are only sent, never processed as received packets.
            throw new System.NotSupportedException();
        }

        public byte[] ToByteArray()
        {
            using (MemoryStream ms = new MemoryStream())
            using (var writer = new BigEndianBinaryWriter(ms))
            {
                this.Serialize(writer);
                return ms.ToArray();
            }
        }
    }
}
