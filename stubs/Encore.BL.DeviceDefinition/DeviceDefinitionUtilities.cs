// Stand-in for the device-definition rules engine. A device definition here is one group shown on
// the report, which DeviceDefinitionBO fills with the prescription's own settings; the
// translations are the report labels (Resources) for the culture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using Zentevik.Obtedex.ActiveReports.Common.Properties;

namespace Encore.BL.DeviceDefinition.Parser
{
    /// <summary>
    /// Stand-in: device definitions and their translations.
    /// </summary>
    public static class DeviceDefinitionUtilities
    {
        /// <summary>
        /// One group, shown on the report and named after the mode, with no settings yet.
        /// </summary>
        public static DeviceUIPrescriptionDefinition GetDeviceDefinition(Type definitionType, string device, string circuitType, string mode, string modeAttribute)
        {
            return new DeviceUIPrescriptionDefinition
            {
                DisplaySettingsGroups = new Dictionary<string, DeviceDisplaySettingGroup>
                {
                    { mode, new DeviceDisplaySettingGroup { ReportDisplayed = true, DisplaySettings = new List<DeviceDisplaySetting>() } }
                }
            };
        }

        /// <summary>
        /// Each report label of the culture (or its nearest parent) by its key.
        /// </summary>
        public static Dictionary<string, string> GetTranslations(CultureInfo culture)
        {
            var translations = new Dictionary<string, string>();
            ResourceSet resourceSet = Resources.ResourceManager.GetResourceSet(culture, true, true);
            foreach (DictionaryEntry entry in resourceSet)
            {
                translations[(string)entry.Key] = entry.Value as string;
            }
            return translations;
        }
    }
}
