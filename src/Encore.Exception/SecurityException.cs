using System;

namespace Encore.Exception
{
    /// <summary>
    /// The caller may not do this.
    /// </summary>
    public class SecurityException : System.Exception
    {
        public SecurityException(string message, Type source)
            : base(message)
        {
            Source = source.FullName;
        }
    }
}
