namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// Days between repeats of a message.
    /// </summary>
    public enum MessageIntervalDays
    {
        Daily = 1,
        Weekly = 7,
        Monthly = 30
    }
}
