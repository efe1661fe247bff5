/*
 * Carries one order row as HL7DataAccess.GetOrder maps it, with non-nullable fields, so a NULL
 * time shows as DateTime.MinValue and a NULL id as 0.
 */
using System;

namespace Obtedex.HL7.HL7Encore.DataContainers
{
    /// <summary>
    /// An order received over HL7.
    /// </summary>
    public class HL7Order
    {
        public string OrderNumber { get; set; }
        public bool Active { get; set; }
        public int UnitModeID { get; set; }
        public int UnitModeGroupID { get; set; }
        public int DeviceID { get; set; }
        public DateTime EffectiveTime { get; set; }
        public DateTime TransactionTime { get; set; }
        public string Location { get; set; }
        public string PatientClass { get; set; }
    }
}
