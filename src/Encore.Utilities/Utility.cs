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

        /// <summary>
        /// The value's text; empty for null or DBNull.
        /// </summary>
        public static string GetSafeString(object value)
        {
            return IsNull(value) ? string.Empty : value.ToString();
        }

        /// <summary>
        /// The value as an int; 0 for null or DBNull.
        /// </summary>
        public static int GetSafeInt(object value)
        {
            return IsNull(value) ? 0 : Convert.ToInt32(value);
        }

        /// <summary>
        /// The value as a uint; 0 for null or DBNull.
        /// </summary>
        public static uint GetSafeUint(object value)
        {
            return IsNull(value) ? 0 : Convert.ToUInt32(value);
        }

        /// <summary>
        /// The value as a double; 0 for null or DBNull.
        /// </summary>
        public static double GetSafeDouble(object value)
        {
            return IsNull(value) ? 0 : Convert.ToDouble(value);
        }

        /// <summary>
        /// The value as a bool; false for null or DBNull.
        /// </summary>
        public static bool GetSafeBoolean(object value)
        {
            return !IsNull(value) && Convert.ToBoolean(value);
        }

        /// <summary>
        /// The value as a DateTime; DateTime.MinValue for null or DBNull.
        /// </summary>
        public static DateTime GetSafeDateTime(object value)
        {
            return IsNull(value) ? DateTime.MinValue : Convert.ToDateTime(value);
        }

        /// <summary>
        /// The value as a DateTime; null for null or DBNull.
        /// </summary>
        public static DateTime? GetSafeNullableDateTime(object value)
        {
            return IsNull(value) ? (DateTime?)null : Convert.ToDateTime(value);
        }

        /// <summary>
        /// The value as a byte; null for null or DBNull.
        /// </summary>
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

        /// <summary>
        /// The local time moved back by the offset hours.
        /// </summary>
        public static DateTime ToUTCTime(DateTime localTime, double offsetHours)
        {
            return localTime.AddHours(-offsetHours);
        }

        /// <summary>
        /// The UTC time moved on by the offset hours.
        /// </summary>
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
