namespace Encore.BL.Facades
{
    /// <summary>
    /// Device prescriptions.
    /// </summary>
    public class PrescriptionFacade
    {
        /// <summary>
        /// A new PrescriptionFacade.
        /// </summary>
        public static PrescriptionFacade Factory()
        {
            return new PrescriptionFacade();
        }
    }
}
