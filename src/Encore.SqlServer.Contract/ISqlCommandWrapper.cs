using System;
using System.Data;

namespace Encore.SqlServer.Contract
{
    /// <summary>
    /// A stored procedure call and its parameters.
    /// </summary>
    public interface ISqlCommandWrapper : IDisposable
    {
        /// <summary>
        /// Adds an input parameter with its value.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        void AddInParameter(string name, SqlDbType type, object value);

        /// <summary>
        /// Adds an output parameter.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        void AddOutParameter(string name, SqlDbType type);

        /// <summary>
        /// Gets the parameter's value after the call.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        object GetParameterValue(string name);
    }
}
