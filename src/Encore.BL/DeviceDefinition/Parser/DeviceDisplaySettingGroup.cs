using System.Collections.Generic;

namespace Encore.BL.DeviceDefinition.Parser
{
    /// <summary>
    /// A group of prescription settings and whether the report shows it.
    /// </summary>
    public class DeviceDisplaySettingGroup
    {
        public bool ReportDisplayed { get; set; }
        public List<DeviceDisplaySetting> DisplaySettings { get; set; }
    }
}
