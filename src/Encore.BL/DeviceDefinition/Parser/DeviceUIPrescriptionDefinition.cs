using System.Collections.Generic;

namespace Encore.BL.DeviceDefinition.Parser
{
    /// <summary>
    /// How a device's prescription is presented: its setting groups by name.
    /// </summary>
    public class DeviceUIPrescriptionDefinition
    {
        public Dictionary<string, DeviceDisplaySettingGroup> DisplaySettingsGroups { get; set; }
    }
}
