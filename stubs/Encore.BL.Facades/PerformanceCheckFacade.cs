// Stand-in for the performance-check decoder: a code's values are its raw bytes as sent; the
// obfuscated string is not decoded.
using System.Collections.Generic;
using Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Stand-in: decodes one performance check code.
    /// </summary>
    public static class PerformanceCheckFacade
    {
        /// <summary>
        /// Stand-in: the code with its raw bytes as its values.
        /// </summary>
        public static PerformanceCheckBase ParsePerformanceCheckRaw(PerformanceCheckCodeRaw code, int version)
        {
            return new PerformanceCheckBase
            {
                CodeNumber = code.CodeNumber,
                Version = version,
                Values = new List<byte>(code.RawData)
            };
        }
    }
}
