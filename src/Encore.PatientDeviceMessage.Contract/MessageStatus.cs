namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// Delivery status of a message interaction; the numbers are stored in the database.
    /// </summary>
    public enum MessageStatus
    {
        Pending = 0,
        PatientDelete = 1,
        BatchClear = 2,
        Delivered = 3
    }
}
