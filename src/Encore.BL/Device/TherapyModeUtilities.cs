using System;
using Zentevik.Obtedex.TherapyDataContainers;

namespace Encore.BL.Device
{
    /// <summary>
    /// Therapy mode rules.
    /// </summary>
    public static class TherapyModeUtilities
    {
        public static TherapyModes MapUnitMode(UnitModes unitMode)
        {
            throw new NotImplementedException();
        }

        public static bool IsVentBiLevelMode(TherapyModes mode)
        {
            throw new NotImplementedException();
        }

        public static bool IsCPAPMode(TherapyModes mode, int modeVariant)
        {
            throw new NotImplementedException();
        }
    }
}
