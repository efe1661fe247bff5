namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// Days between repeats of a message.
    /// </summary>
    public enum MessageIntervalDays
    {
    }
}
