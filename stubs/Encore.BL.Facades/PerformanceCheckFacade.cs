// Stand-in for the performance-check decoder.
using System;
using Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Stand-in: decodes one performance check code.
    /// </summary>
    public static class PerformanceCheckFacade
    {
        public static PerformanceCheckBase ParsePerformanceCheckRaw(PerformanceCheckCodeRaw code, int version)
        {
            throw new NotImplementedException();
        }
    }
}
