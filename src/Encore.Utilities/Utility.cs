using System;
using System.Text.RegularExpressions;
using Encore.Utilities.DataContainers;

namespace Encore.Utilities
{
    /// <summary>
    /// Conversions of database values, dates and names.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Parts of a date that DateDiff counts.
        /// </summary>
        public enum DatePart
        {
            Day
        }

        private static bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }

        public static string GetSafeString(object value)
        {
            return IsNull(value) ? string.Empty : value.ToString();
        }

        public static int GetSafeInt(object value)
        {
            return IsNull(value) ? 0 : Convert.ToInt32(value);
        }

        public static uint GetSafeUint(object value)
        {
            return IsNull(value) ? 0 : Convert.ToUInt32(value);
        }

        public static double GetSafeDouble(object value)
        {
            return IsNull(value) ? 0 : Convert.ToDouble(value);
        }

        public static bool GetSafeBoolean(object value)
        {
            return !IsNull(value) && Convert.ToBoolean(value);
        }

        public static DateTime GetSafeDateTime(object value)
        {
            return IsNull(value) ? DateTime.MinValue : Convert.ToDateTime(value);
        }

        public static DateTime? GetSafeNullableDateTime(object value)
        {
            return IsNull(value) ? (DateTime?)null : Convert.ToDateTime(value);
        }

        public static byte? GetSafeNullableByte(object value)
        {
            return IsNull(value) ? (byte?)null : Convert.ToByte(value);
        }

        /// <summary>
        /// Whole days from start to end, counted on the dates alone.
        /// </summary>
        public static long DateDiff(DatePart part, DateTime start, DateTime end)
        {
            return (long)(end.Date - start.Date).TotalDays;
        }

        public static DateTime ToUTCTime(DateTime localTime, double offsetHours)
        {
            return localTime.AddHours(-offsetHours);
        }

        public static DateTime ToLocalTime(DateTime utcTime, double offsetHours)
        {
            return utcTime.AddHours(offsetHours);
        }

        /// <summary>
        /// The member name, its words apart when it starts with a capital ("UnitedStates" gives
        /// "United States", "cmH2O" stays); an undefined value gives its number.
        /// </summary>
        public static string ConvertEnumToString(Enum value)
        {
            return Regex.Replace(value.ToString(), "(?<=^[A-Z].*[a-z])(?=[A-Z])", " ");
        }

        /// <summary>
        /// "Title First Last", leaving out empty parts.
        /// </summary>
        public static string FormatFullName(PersonNameDC name)
        {
            return string.Join(" ", new[] { name.Title, name.FirstName, name.LastName }).Trim().Replace("  ", " ");
        }
    }
}
