/*
 * Holds one device message with its type and state, text, start date, optional end date, and how
 * many times and how often it repeats.
 */
using System;

namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// One message for a patient's device.
    /// </summary>
    public class Message
    {
        public int MessageID { get; set; }
        public MessageType MessageType { get; set; }
        public MessageState MessageState { get; set; }
        public string MessageText { get; set; }
        public bool PreemptiveMessage { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime? ExpectedEndDate { get; set; }
        public int RecurrenceCount { get; set; }
        /// <summary>
        /// Each member's value is its day count, so casting it to int gives the days between
        /// repeats; for example, Weekly gives 7.
        /// </summary>
        public MessageIntervalDays RecurrenceInterval { get; set; }
    }
}
