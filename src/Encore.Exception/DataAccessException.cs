namespace Encore.Exception
{
    /// <summary>
    /// A database call failed.
    /// </summary>
    public class DataAccessException : System.Exception
    {
        public DataAccessException(string message)
            : base(message)
        {
        }

        public DataAccessException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
