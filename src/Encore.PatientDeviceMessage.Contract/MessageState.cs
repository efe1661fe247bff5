namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// State of a message; the numbers are stored in the database.
    /// </summary>
    public enum MessageState
    {
        Deleted = 1
    }
}
