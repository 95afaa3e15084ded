using System.Collections.Generic;
using System.Linq;

namespace IQLogger.Logger.Validators
{
    /// <summary>
    /// Each rule gives the message for a value that breaks it, naming the field, or null.
    /// </summary>
    public static class ValidationRules
    {
        public static string Text(string text, int maxLength, IEnumerable<string> takenNames, string field)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return $"{field} name is required.";
            }
            if (text.Length > maxLength)
            {
                return $"{field} name must be at most {maxLength} characters.";
            }
            if (takenNames.Contains(text))
            {
                return $"{field} name '{text}' is already taken.";
            }
            return null;
        }

        /// <summary>
        /// An empty value passes; the bounds themselves are allowed.
        /// </summary>
        public static string Range(double? value, double minimum, double maximum, string field, string unit)
        {
            if (value.HasValue && (value < minimum || value > maximum))
            {
                return $"{field} must be between {minimum} and {maximum} {unit}.";
            }
            return null;
        }

        public static string List(IList<string> items, string field)
        {
            if (items == null || items.Count == 0)
            {
                return $"At least one {field} must be selected.";
            }
            return null;
        }
    }
}
