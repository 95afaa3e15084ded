using System.Globalization;
using IQLogger.HubIntegration;

namespace IQLogger.Extensions
{
    /// <summary>
    /// Numbers as the hub sends them: text with a point for the decimal separator, whatever the
    /// culture of this machine.
    /// </summary>
    public static class StringExtensions
    {
        public static double ParseToDoubleInvariantOfCulture(this string text)
        {
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            {
                throw new UnableToParseDoubleException();
            }
            return value;
        }

        /// <summary>
        /// Empty text gives null; any other text must be a number.
        /// </summary>
        public static double? ParseToNullableDoubleInvariantOfCulture(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            return text.ParseToDoubleInvariantOfCulture();
        }
    }
}
