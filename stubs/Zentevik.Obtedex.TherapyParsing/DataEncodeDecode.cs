// Stand-in for the performance-check decoder.
using System;
using System.Collections.Generic;
using Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck;

namespace Zentevik.Obtedex.TherapyParsing.Main
{
    /// <summary>
    /// Stand-in: performance check format version.
    /// </summary>
    public static class DataEncodeDecode
    {
        public static int GetPerformanceCheckVersion(List<PerformanceCheckCodeRaw> codes)
        {
            throw new NotImplementedException();
        }
    }
}
