using Zentevik.Obtedex.TherapyDataContainers.DataParsing.Common;

namespace Zentevik.Obtedex.TherapyDataContainers.Base
{
    /// <summary>
    /// A stretch of therapy data in one mode from one data source.
    /// </summary>
    public class DataModeSourceSpan
    {
        public TherapyModes TherapyMode { get; set; }
        public int ModeVariant { get; set; }
        public DeviceDataSource DeviceDataSource { get; set; }
    }
}
