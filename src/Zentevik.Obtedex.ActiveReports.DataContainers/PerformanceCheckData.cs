/*
 * Holds a performance check's codes as sent and as decoded, for a report.
 */
using System.Collections.Generic;
using Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Device performance check results.
    /// </summary>
    public class PerformanceCheckData : InteractionData
    {
        /// <summary>
        /// Both collections start empty rather than null, so code can add to them straight away.
        /// </summary>
        public List<PerformanceCheckCodeRaw> RawPerformanceCodes { get; set; } = new List<PerformanceCheckCodeRaw>();
        public Dictionary<int, PerformanceCheckBase> PerformanceCheckCodes { get; set; } = new Dictionary<int, PerformanceCheckBase>();
        public string UnitOfPressure { get; set; }
    }
}
