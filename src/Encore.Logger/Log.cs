using System;

namespace Encore.Logger
{
    /// <summary>
    /// Writes errors to standard error.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Writes the source, message and exception to standard error.
        /// </summary>
        public static void LogError(string message, System.Exception exception, Type source)
        {
            Console.Error.WriteLine("{0}: {1}: {2}", source, message, exception);
        }
    }
}
