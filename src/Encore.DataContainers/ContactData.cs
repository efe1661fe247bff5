/*
 * Holds one recorded contact with a patient: when it happened, its type and reason as text, free
 * notes, and who created it.
 */
using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// A contact with a patient.
    /// </summary>
    public class ContactData
    {
        public DateTime InteractionTime { get; set; }
        public string TypeDescription { get; set; }
        public string ReasonDescription { get; set; }
        public string Notes { get; set; }
        public int CreatedByPersonID { get; set; }
    }
}
