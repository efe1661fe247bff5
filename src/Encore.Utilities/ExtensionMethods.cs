using System;
using System.Globalization;

namespace Encore.Utilities
{
    /// <summary>
    /// Extension methods used by the reports.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// True when the value's text is a number.
        /// </summary>
        public static bool IsNumeric(this object value)
        {
            double number;
            return value != null && double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
        }

        /// <summary>
        /// The enum value's text, as Utility.ConvertEnumToString gives it.
        /// </summary>
        public static string ConvertEnumToString(this Enum value)
        {
            return Utility.ConvertEnumToString(value);
        }
    }
}
