// Stand-in for the device-definition rules engine.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Encore.BL.DeviceDefinition.Parser
{
    /// <summary>
    /// Stand-in: device definitions and their translations.
    /// </summary>
    public static class DeviceDefinitionUtilities
    {
        public static DeviceUIPrescriptionDefinition GetDeviceDefinition(Type definitionType, string device, string circuitType, string mode, string modeAttribute)
        {
            throw new NotImplementedException();
        }

        public static Dictionary<string, string> GetTranslations(CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
