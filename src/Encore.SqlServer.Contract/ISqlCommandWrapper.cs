using System;
using System.Data;

namespace Encore.SqlServer.Contract
{
    /// <summary>
    /// A stored procedure call and its parameters.
    /// </summary>
    public interface ISqlCommandWrapper : IDisposable
    {
        void AddInParameter(string name, SqlDbType type, object value);

        void AddOutParameter(string name, SqlDbType type);

        object GetParameterValue(string name);
    }
}
