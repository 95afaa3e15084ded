/*
 * Checks that the big-endian reader and writer in IQLogger.Utilities turn each tested numeric type
 * into the expected bytes and back. Each case runs a fixed byte array through a MemoryStream with
 * the most significant byte first. So a value of 1 ends in 0x01, and the float and double cases
 * use the IEEE 754 bit patterns for 1.0. The reader test picks which Read method to call from the
 * boxed type of the expected value. The writer test lets dynamic dispatch pick the Write overload
 * from the value's own runtime type.
 */
using System.IO;
using IQLogger.Utilities;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class BigEndianBinaryReaderTest
    {
        /// <summary>
        /// An unsuffixed literal reaches the test as a boxed int, so these first two cases exercise
        /// ReadInt32. The casts on the later cases are what send them to the other Read methods.
        /// </summary>
        [TestCase(new byte[] {0, 0, 0, 0}, 0)]
        [TestCase(new byte[] {0, 0, 0, 1}, 1)]

        [TestCase(new byte[] {0, 0, 0, 0}, (uint) 0)]
        [TestCase(new byte[] {0, 0, 0, 1}, (uint) 1)]

        [TestCase(new byte[] {0, 0}, (short) 0)]
        [TestCase(new byte[] {0, 1}, (short) 1)]

        [TestCase(new byte[] {0, 0}, (ushort) 0)]
        [TestCase(new byte[] {0, 1}, (ushort) 1)]

        [TestCase(new byte[] {0, 0, 0, 0, 0, 0, 0, 0}, (long) 0)]
        [TestCase(new byte[] {0, 0, 0, 0, 0, 0, 0, 1}, (long) 1)]

        [TestCase(new byte[] {0, 0, 0, 0, 0, 0, 0, 0}, (ulong) 0)]
        [TestCase(new byte[] {0, 0, 0, 0, 0, 0, 0, 1}, (ulong) 1)]

        [TestCase(new byte[] {0, 0, 0, 0}, (float) 0)]
        [TestCase(new byte[] {0x3F, 0x80, 0, 0}, (float) 1)]

        [TestCase(new byte[] {0, 0, 0, 0, 0, 0, 0, 0}, (double) 0)]
        [TestCase(new byte[] {0x3f, 0xf0, 0, 0, 0, 0, 0, 0}, (double) 1)]
        public void ReadsValueCorrectly(byte[] bytes, object expectedResult)
        {
            using (var reader = new BigEndianBinaryReader(new MemoryStream(bytes)))
            {
                // Stays null if no branch matches the expected value's type, and the null check
                // below then fails the test instead of letting it pass.
                object result = null;

                if (expectedResult is int)
                    result = reader.ReadInt32();
                else if (expectedResult is uint)
                    result = reader.ReadUInt32();
                else if (expectedResult is short)
                    result = reader.ReadInt16();
                else if (expectedResult is ushort)
                    result = reader.ReadUInt16();
                else if (expectedResult is long)
                    result = reader.ReadInt64();
                else if (expectedResult is ulong)
                    result = reader.ReadUInt64();
                else if (expectedResult is float)
                    result = reader.ReadSingle();
                else if (expectedResult is double)
                    result = reader.ReadDouble();

                // ShouldBe on two boxed values compares both the type and the value, so a reader
                // that returned the right number as the wrong type would also fail.
                result.ShouldNotBeNull();
                ((object) result).ShouldBe(expectedResult);
            }
        }
    }

    public class BigEndianBinaryWriterTest
    {
        [TestCase(0, new byte[] {0, 0, 0, 0})]
        [TestCase(1, new byte[] {0, 0, 0, 1})]

        [TestCase(0U, new byte[] {0, 0, 0, 0})]
        [TestCase(1U, new byte[] {0, 0, 0, 1})]

        [TestCase((short) 0, new byte[] {0, 0})]
        [TestCase((short) 1, new byte[] {0, 1})]

        [TestCase((ushort) 0, new byte[] {0, 0})]
        [TestCase((ushort) 1, new byte[] {0, 1})]

        [TestCase((long) 0, new byte[] {0, 0, 0, 0, 0, 0, 0, 0})]
        [TestCase((long) 1, new byte[] {0, 0, 0, 0, 0, 0, 0, 1})]

        [TestCase((ulong) 0, new byte[] {0, 0, 0, 0, 0, 0, 0, 0})]
        [TestCase((ulong) 1, new byte[] {0, 0, 0, 0, 0, 0, 0, 1})]

        [TestCase((float) 0, new byte[] {0, 0, 0, 0})]
        [TestCase((float) 1, new byte[] {0x3F, 0x80, 0, 0})]

        [TestCase((double) 0, new byte[] {0, 0, 0, 0, 0, 0, 0, 0})]
        [TestCase((double) 1, new byte[] {0x3f, 0xf0, 0, 0, 0, 0, 0, 0})]
        public void WritesValueCorrectly(dynamic value, byte[] expectedResult)
        {
            var mem = new MemoryStream();

            using (var writer = new BigEndianBinaryWriter(mem))
            {
                // Because value is dynamic, the overload is chosen at run time from its boxed
                // type. That is how (short) 1 writes two bytes and (long) 1 writes eight.
                writer.Write(value);

                mem.ToArray().ShouldBe(expectedResult);
            }
        }
    }
}
