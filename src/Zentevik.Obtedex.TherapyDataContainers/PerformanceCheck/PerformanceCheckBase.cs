using System.Collections.Generic;

namespace Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck
{
    /// <summary>
    /// One decoded performance check code.
    /// </summary>
    public class PerformanceCheckBase
    {
        public int CodeNumber { get; set; }
        public int Version { get; set; }
        public List<byte> Values { get; set; }
    }
}
