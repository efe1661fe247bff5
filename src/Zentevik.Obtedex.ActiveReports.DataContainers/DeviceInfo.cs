namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Therapy device as shown on a report.
    /// </summary>
    public class DeviceInfo
    {
        public string DefinitionName { get; set; }
        public string DeviceName { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public string DeviceMode { get; set; }
    }
}
