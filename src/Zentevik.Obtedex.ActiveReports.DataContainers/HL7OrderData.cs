/*
 * Extends InteractionData with an HL7 order for printing. Unlike HL7Order, it holds a TherapyModes
 * value and a device name in place of the unit mode and device ids.
 */
using System;
using Zentevik.Obtedex.TherapyDataContainers;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// HL7 order printout.
    /// </summary>
    public class HL7OrderData : InteractionData
    {
        public bool Active { get; set; }
        public TherapyModes TherapyMode { get; set; }
        public string DeviceName { get; set; }
        public DateTime EffectiveTime { get; set; }
        public DateTime TransactionTime { get; set; }
        public string Location { get; set; }
        public string OrderNumber { get; set; }
        public string PatientClass { get; set; }
        public int UnitModeGroupID { get; set; }
    }
}
