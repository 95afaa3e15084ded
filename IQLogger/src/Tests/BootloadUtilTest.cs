using IQLogger.Utilities;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class BootloadUtilTest
    {
        [Test]
        public void DecodesIntelHexLines()
        {
            // A data record: 2 bytes at 0x1234, type 0, checksum 0xB5.
            BootloadUtil.AsciiToHex(":021234000102B5").ShouldBe(new byte[] { 0x02, 0x12, 0x34, 0x00, 0x01, 0x02, 0xB5 });
            // The end-of-file record.
            BootloadUtil.AsciiToHex(":00000001FF").ShouldBe(new byte[] { 0x00, 0x00, 0x00, 0x01, 0xFF });
        }

        [TestCase("")]
        [TestCase("021234000102B5")]
        [TestCase(":0212340001GGB5")]
        [TestCase(":0312340001B5")]
        public void LinesThatDoNotDecodeGiveNull(string line)
        {
            BootloadUtil.AsciiToHex(line).ShouldBeNull();
        }

        [Test]
        public void Fletcher16SumsOnlyTheFirstCountBytes()
        {
            // 0xFC, 0x5A: sums 87 and 84, as V1Mouse's checksum starts.
            BootloadUtil.Fletcher16(new byte[] { 0xFC, 0x5A, 0x99 }, 2).ShouldBe((ushort)((84 << 8) | 87));
        }
    }
}
