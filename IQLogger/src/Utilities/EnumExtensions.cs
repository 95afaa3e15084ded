using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace IQLogger.Utilities
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The Name of the member's Display attribute, or the member's own name without one.
        /// </summary>
        public static string GetDisplayName(this Enum value)
        {
            var member = value.GetType().GetField(value.ToString());
            return member?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString();
        }
    }
}
