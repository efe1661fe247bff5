// Stand-in for the performance-check decoder: the format version is the first raw byte of the
// first code (0 when there is none).
using System.Collections.Generic;
using Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck;

namespace Zentevik.Obtedex.TherapyParsing.Main
{
    /// <summary>
    /// Stand-in: performance check format version.
    /// </summary>
    public static class DataEncodeDecode
    {
        /// <summary>
        /// Stand-in: the first raw byte of the first code, 0 when there is none.
        /// </summary>
        public static int GetPerformanceCheckVersion(List<PerformanceCheckCodeRaw> codes)
        {
            if (codes.Count == 0 || codes[0].RawData.Count == 0)
            {
                return 0;
            }
            return codes[0].RawData[0];
        }
    }
}
