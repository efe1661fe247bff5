namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// Where a device prescription came from.
    /// </summary>
    public enum PrescriptionTypes
    {
        PrescriptionCentralDataLoader = 1,
        Manual = 2
    }
}
