using System.Globalization;

namespace IQLogger.Utilities
{
    public static class BootloadUtil
    {
        /// <summary>
        /// Decodes one Intel HEX text line (":LLAAAATT" + data + "CC") into its bytes: length, the
        /// two address bytes, type, the data and the checksum. Returns null for a line that does not
        /// decode, or whose length byte does not match the data it carries.
        /// </summary>
        public static byte[] AsciiToHex(string line)
        {
            line = line?.Trim();
            if (string.IsNullOrEmpty(line) || line[0] != ':' || line.Length % 2 == 0)
            {
                return null;
            }

            var bytes = new byte[(line.Length - 1) / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(line.Substring(1 + 2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                {
                    return null;
                }
            }

            if (bytes.Length < 5 || bytes[0] + 5 != bytes.Length)
            {
                return null;
            }

            return bytes;
        }

        /// <summary>
        /// Fletcher-16 over the first count bytes: two running sums modulo 255, the second sum in
        /// the high byte.
        /// </summary>
        public static ushort Fletcher16(byte[] bytes, int count)
        {
            int sum1 = 0;
            int sum2 = 0;
            for (var i = 0; i < count; i++)
            {
                sum1 = (sum1 + bytes[i]) % 255;
                sum2 = (sum2 + sum1) % 255;
            }
            return (ushort)((sum2 << 8) | sum1);
        }
    }
}
