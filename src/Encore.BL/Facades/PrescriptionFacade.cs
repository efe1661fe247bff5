namespace Encore.BL.Facades
{
    /// <summary>
    /// Device prescriptions.
    /// </summary>
    public class PrescriptionFacade
    {
        public static PrescriptionFacade Factory()
        {
            return new PrescriptionFacade();
        }
    }
}
