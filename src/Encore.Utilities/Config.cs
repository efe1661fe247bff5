using System;

namespace Encore.Utilities
{
    /// <summary>
    /// Configuration values, read from the environment.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// The environment variable of that name, else the default.
        /// </summary>
        public static string GetString(string key, string defaultValue)
        {
            return Environment.GetEnvironmentVariable(key) ?? defaultValue;
        }
    }
}
