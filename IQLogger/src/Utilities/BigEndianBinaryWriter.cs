/*
 * Writes numbers most significant byte first: each numeric override fills a new array of the
 * type's width with BinaryPrimitives and writes it through the base byte-array Write. Types not
 * overridden, such as byte, bool, char and string, are written as BinaryWriter writes them.
 */
using System;
using System.Buffers.Binary;
using System.IO;

namespace IQLogger.Utilities
{
    /// <summary>
    /// A BinaryWriter that writes every multi-byte value most significant byte first.
    /// </summary>
    public class BigEndianBinaryWriter : BinaryWriter
    {
        public BigEndianBinaryWriter(Stream output) : base(output)
        {
        }

        /// <summary>
        /// For example, Write((short)1) writes 00 01 and Write(0x01020304) writes 01 02 03 04, the
        /// reverse of the order BinaryWriter uses.
        /// </summary>
        public override void Write(short value) => WriteBigEndian(bytes => BinaryPrimitives.WriteInt16BigEndian(bytes, value), 2);

        public override void Write(ushort value) => WriteBigEndian(bytes => BinaryPrimitives.WriteUInt16BigEndian(bytes, value), 2);

        public override void Write(int value) => WriteBigEndian(bytes => BinaryPrimitives.WriteInt32BigEndian(bytes, value), 4);

        public override void Write(uint value) => WriteBigEndian(bytes => BinaryPrimitives.WriteUInt32BigEndian(bytes, value), 4);

        public override void Write(long value) => WriteBigEndian(bytes => BinaryPrimitives.WriteInt64BigEndian(bytes, value), 8);

        public override void Write(ulong value) => WriteBigEndian(bytes => BinaryPrimitives.WriteUInt64BigEndian(bytes, value), 8);

        public override void Write(float value) => WriteBigEndian(bytes => BinaryPrimitives.WriteSingleBigEndian(bytes, value), 4);

        public override void Write(double value) => WriteBigEndian(bytes => BinaryPrimitives.WriteDoubleBigEndian(bytes, value), 8);

        private void WriteBigEndian(Action<byte[]> fill, int width)
        {
            // The width must match the BinaryPrimitives call, which throws if the array is
            // shorter.
            var bytes = new byte[width];
            fill(bytes);
            base.Write(bytes);
        }
    }
}
