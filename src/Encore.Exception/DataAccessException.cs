namespace Encore.Exception
{
    /// <summary>
    /// A database call failed.
    /// </summary>
    public class DataAccessException : System.Exception
    {
        /// <summary>
        /// A failure with the message.
        /// </summary>
        public DataAccessException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// A failure with the message and the exception that caused it.
        /// </summary>
        public DataAccessException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
