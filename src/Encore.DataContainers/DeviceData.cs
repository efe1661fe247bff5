/*
 * Holds a therapy device's model, description, serial number and firmware as text, and unset
 * fields stay null.
 */
namespace Encore.DataContainers
{
    /// <summary>
    /// A therapy device.
    /// </summary>
    public class DeviceData
    {
        public string Model { get; set; }
        public string Description { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceFirmwareVersion { get; set; }
    }
}
