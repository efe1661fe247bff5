/*
 * Holds one device prescription: the device, model and circuit, when it was made, who created and
 * who prescribed it, where it came from, its state, and its settings keyed by name.
 */
using System;
using System.Collections.Generic;

namespace Encore.DataContainers.Prescription
{
    /// <summary>
    /// A device prescription with its settings by name.
    /// </summary>
    public class DeviceRxData
    {
        public string Device { get; set; }
        public string ModelNumber { get; set; }
        public string CircuitType { get; set; }
        public DateTime InteractionTime { get; set; }
        public int CreatedByPersonID { get; set; }
        public int PrescribedByPersonID { get; set; }
        public PrescriptionTypes PrescriptionType { get; set; }
        public RxState RxState { get; set; }
        /// <summary>
        /// The list starts empty, so callers can add setting dictionaries without a null check.
        /// </summary>
        public List<IDictionary<string, DeviceRxSetting>> DeviceRxSettings { get; set; } = new List<IDictionary<string, DeviceRxSetting>>();
    }
}
