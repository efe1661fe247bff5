using System;

namespace Encore.Exception
{
    /// <summary>
    /// The caller may not do this.
    /// </summary>
    public class SecurityException : System.Exception
    {
        /// <summary>
        /// A refusal with the message; its source is the type's full name.
        /// </summary>
        public SecurityException(string message, Type source)
            : base(message)
        {
            Source = source.FullName;
        }
    }
}
