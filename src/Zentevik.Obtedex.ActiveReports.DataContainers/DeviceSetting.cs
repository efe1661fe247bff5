/*
 * Holds one printed prescription setting: its label, value and unit.
 */
namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// One prescription setting row.
    /// </summary>
    public class DeviceSetting
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string UnitOfMeasurement { get; set; }
        /// <summary>
        /// Marks the row to be printed in bold type.
        /// </summary>
        public bool IsBold { get; set; }
    }
}
