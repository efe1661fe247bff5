/*
 * Extends InteractionData with a compliance summary that reports a day count and a check code.
 */
using System;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Compliance card (VIC) data.
    /// </summary>
    public class ComplianceVICData : InteractionData
    {
        public int DaysMoreThan4Hours { get; set; }
        public string Checkcode { get; set; }
        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime StartDateFromDevice { get; set; }
        public string ProvidedBy { get; set; }
        public string RecordedBy { get; set; }
    }
}
