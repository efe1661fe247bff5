using System;

namespace Encore.Utilities
{
    /// <summary>
    /// Enum helpers.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Parses a member name or number; only defined members succeed.
        /// </summary>
        public static bool TryParse<T>(string value, out T result) where T : struct, Enum
        {
            return Enum.TryParse(value, out result) && Enum.IsDefined(typeof(T), result);
        }
    }
}
