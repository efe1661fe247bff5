using System.Threading;

namespace Encore.SqlServer.Contract
{
    /// <summary>
    /// Base of the data access classes: the database and the current user's name.
    /// </summary>
    public abstract class DALBase
    {
        private readonly EncoreDatabase _database = new EncoreDatabase();

        protected EncoreDatabase DBEncore
        {
            get { return _database; }
        }

        protected string Username
        {
            get { return Thread.CurrentPrincipal?.Identity?.Name; }
        }
    }
}
