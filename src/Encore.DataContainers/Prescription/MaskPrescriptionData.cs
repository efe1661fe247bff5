using System;
using Encore.DataContainers.Inventory;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// A mask prescribed to a patient.
    /// </summary>
    public class MaskPrescriptionData
    {
        public Equipment Equipment { get; set; }
    }
}
