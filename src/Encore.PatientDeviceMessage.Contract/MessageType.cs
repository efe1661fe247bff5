namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// Kind of message; the numbers are stored in the database.
    /// </summary>
    public enum MessageType
    {
        Canned = 1,
        Custom = 2
    }
}
