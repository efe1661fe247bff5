namespace Zentevik.Obtedex.TherapyDataContainers.DataParsing.Common
{
    /// <summary>
    /// Which device log the data came from.
    /// </summary>
    public enum DeviceDataSource
    {
        C20SystemLogFile = 1,
        C20FlowLimitSysLog = 2,
        C20AVAPSSysLog = 3,
        C50SystemEventOneSeg = 4,
        C50SystemEventTwoSeg = 5
    }
}
