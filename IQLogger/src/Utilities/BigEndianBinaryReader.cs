/*
 * Reads numbers stored most significant byte first: each numeric override takes exactly its width
 * in bytes through ReadBytes and decodes them with BinaryPrimitives. Members not overridden, such
 * as ReadByte and ReadString, behave as in BinaryReader.
 */
using System.Buffers.Binary;
using System.IO;

namespace IQLogger.Utilities
{
    /// <summary>
    /// A BinaryReader that reads every multi-byte value most significant byte first.
    /// </summary>
    public class BigEndianBinaryReader : BinaryReader
    {
        public BigEndianBinaryReader(Stream input) : base(input)
        {
        }

        public override short ReadInt16() => BinaryPrimitives.ReadInt16BigEndian(ReadBytes(2));

        public override ushort ReadUInt16() => BinaryPrimitives.ReadUInt16BigEndian(ReadBytes(2));

        public override int ReadInt32() => BinaryPrimitives.ReadInt32BigEndian(ReadBytes(4));

        public override uint ReadUInt32() => BinaryPrimitives.ReadUInt32BigEndian(ReadBytes(4));

        public override long ReadInt64() => BinaryPrimitives.ReadInt64BigEndian(ReadBytes(8));

        public override ulong ReadUInt64() => BinaryPrimitives.ReadUInt64BigEndian(ReadBytes(8));

        public override float ReadSingle() => BinaryPrimitives.ReadSingleBigEndian(ReadBytes(4));

        public override double ReadDouble() => BinaryPrimitives.ReadDoubleBigEndian(ReadBytes(8));

        /// <summary>
        /// base.ReadBytes returns a shorter array at the end of the stream. Throwing here turns
        /// that into EndOfStreamException, as BinaryReader's own reads do; for example, ReadInt32
        /// with three bytes left throws.
        /// </summary>
        public override byte[] ReadBytes(int count)
        {
            var bytes = base.ReadBytes(count);
            if (bytes.Length < count)
            {
                throw new EndOfStreamException();
            }
            return bytes;
        }
    }
}
