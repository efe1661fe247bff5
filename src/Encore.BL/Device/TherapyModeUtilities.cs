using System;
using Zentevik.Obtedex.TherapyDataContainers;

namespace Encore.BL.Device
{
    /// <summary>
    /// Therapy mode rules.
    /// </summary>
    public static class TherapyModeUtilities
    {
        /// <summary>
        /// A device's unit mode is the therapy mode of the same name.
        /// </summary>
        public static TherapyModes MapUnitMode(UnitModes unitMode)
        {
            return (TherapyModes)Enum.Parse(typeof(TherapyModes), unitMode.ToString());
        }

        /// <summary>
        /// Ventilator bi-level modes: spontaneous/timed, timed and AVAPS.
        /// </summary>
        public static bool IsVentBiLevelMode(TherapyModes mode)
        {
            return mode == TherapyModes.BiLevelST || mode == TherapyModes.BiLevelT || mode == TherapyModes.AVAPS;
        }

        /// <summary>
        /// Fixed or automatic CPAP, whatever the variant.
        /// </summary>
        public static bool IsCPAPMode(TherapyModes mode, int modeVariant)
        {
            return mode == TherapyModes.CPAP || mode == TherapyModes.AutoCPAP;
        }
    }
}
