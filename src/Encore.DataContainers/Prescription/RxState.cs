namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// State of a device prescription.
    /// </summary>
    public enum RxState
    {
        Pending = 1,
        Active = 2,
        Inactive = 3
    }
}
