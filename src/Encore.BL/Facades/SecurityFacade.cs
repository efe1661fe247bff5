using System.Threading;
using Encore.DataContainers.Security;

namespace Encore.BL.Facades
{
    /// <summary>
    /// The signed-in user, as the caller set it on the thread.
    /// </summary>
    public static class SecurityFacade
    {
        public static EncoreIdentity CurrentIdentity
        {
            get { return (EncoreIdentity)Thread.CurrentPrincipal.Identity; }
        }

        /// <summary>
        /// Whether the thread's user is in the use case's role.
        /// </summary>
        public static bool IsAuthorized(string useCase)
        {
            return Thread.CurrentPrincipal != null && Thread.CurrentPrincipal.IsInRole(useCase);
        }
    }
}
