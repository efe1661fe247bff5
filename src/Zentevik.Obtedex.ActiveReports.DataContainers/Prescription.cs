/*
 * Gathers a device prescription's display fields for a report, with its settings as a list and its
 * humidification settings by key.
 */
using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Device prescription as shown on a report.
    /// </summary>
    public class Prescription
    {
        public DeviceInfo PrescribedDevice { get; set; }
        public string CircuitType { get; set; }
        public string PrimaryMode { get; set; }
        public string PrimaryComfort { get; set; }
        public string PrescriptionCreatedBy { get; set; }
        public string PrescriptionType { get; set; }
        public string RxState { get; set; }
        public bool DisplayModelNumber { get; set; }
        /// <summary>
        /// Neither collection has an initializer, so both are null until a caller assigns them.
        /// </summary>
        public List<DeviceSetting> DeviceSettings { get; set; }
        public Dictionary<string, DeviceSetting> HumidificationSettings { get; set; }
    }
}
