namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// State of a device prescription.
    /// </summary>
    public enum RxState
    {
    }
}
