/*
 * Exposes report labels as static properties over one shared ResourceManager. Each property looks
 * up a resource under its own name in the shared Culture, and a name missing from the resources
 * gives null.
 */
using System.Globalization;
using System.Resources;

namespace Zentevik.Obtedex.ActiveReports.Common.Properties
{
    /// <summary>
    /// Report labels, from Resources.resx.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Built once from the Resources type, so it looks for resources named after this type's
        /// full name in its assembly.
        /// </summary>
        private static readonly ResourceManager _resourceManager = new ResourceManager(typeof(Resources));

        public static ResourceManager ResourceManager
        {
            get { return _resourceManager; }
        }

        /// <summary>
        /// Static and shared by every caller; while it is null, lookups use the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string NA
        {
            get { return ResourceManager.GetString("NA", Culture); }
        }

        public static string ASV
        {
            get { return ResourceManager.GetString("ASV", Culture); }
        }

        public static string AutoBiLevelWithoutRiseTime
        {
            get { return ResourceManager.GetString("AutoBiLevelWithoutRiseTime", Culture); }
        }

        public static string BiLevelWithoutRiseTime
        {
            get { return ResourceManager.GetString("BiLevelWithoutRiseTime", Culture); }
        }

        public static string HumidificationMode_HT
        {
            get { return ResourceManager.GetString("HumidificationMode_HT", Culture); }
        }

        public static string RampTimeParamValue
        {
            get { return ResourceManager.GetString("RampTimeParamValue", Culture); }
        }
    }
}
