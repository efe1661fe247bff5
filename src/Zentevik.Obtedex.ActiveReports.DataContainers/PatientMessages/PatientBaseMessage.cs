using System;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.PatientMessages
{
    /// <summary>
    /// A message shown on the patient's device.
    /// </summary>
    public abstract class PatientBaseMessage
    {
        public DateTime EffectiveDate { get; set; }
        public int RecurrenceCount { get; set; }
        public DateTime? ExpectedEndDate { get; set; }
        public string RecurrenceIntervalTranslationKey { get; set; }
    }
}
