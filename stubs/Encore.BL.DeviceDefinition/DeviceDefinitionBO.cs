// Stand-in for the device-definition rules engine's presentation rules: every setting of the
// prescription is listed, enabled and visible, in each group of the definition; a value is known
// under the key "<setting id>_<value>".
using System.Collections.Generic;
using Encore.DataContainers.Prescription;

namespace Encore.BL.DeviceDefinition.Parser
{
    /// <summary>
    /// Stand-in: applies the presentation rules of a device definition to a prescription.
    /// </summary>
    public class DeviceDefinitionBO
    {
        private readonly DeviceRxData _prescription;
        private readonly int _settingsIndex;

        /// <summary>
        /// Stand-in: the rules for the prescription's settings set and the definition.
        /// </summary>
        public DeviceDefinitionBO(DeviceRxData prescription, DeviceUIPrescriptionDefinition definition, int settingsIndex, bool forReport)
        {
            _prescription = prescription;
            _settingsIndex = settingsIndex;
            DeviceDefinition = definition;
        }

        public DeviceUIPrescriptionDefinition DeviceDefinition { get; private set; }

        /// <summary>
        /// Stand-in: lists every setting of the prescription, enabled and visible, in each group.
        /// </summary>
        public void RunPresentationRules(bool forEditing)
        {
            IDictionary<string, DeviceRxSetting> settings = _prescription.DeviceRxSettings[_settingsIndex];

            foreach (DeviceDisplaySettingGroup group in DeviceDefinition.DisplaySettingsGroups.Values)
            {
                foreach (KeyValuePair<string, DeviceRxSetting> setting in settings)
                {
                    var values = new List<KeyValuePair<string, object>>();
                    if (setting.Value.CurrentValue != null)
                    {
                        values.Add(new KeyValuePair<string, object>(setting.Key + "_" + setting.Value.CurrentValue, setting.Value.CurrentValue));
                    }

                    group.DisplaySettings.Add(new DeviceDisplaySetting
                    {
                        Id = setting.Key,
                        Enabled = true,
                        Visible = true,
                        Values = values,
                        CurrentValue = setting.Value.CurrentValue
                    });
                }
            }
        }
    }
}
