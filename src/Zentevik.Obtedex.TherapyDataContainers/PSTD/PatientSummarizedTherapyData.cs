using System;
using System.Collections.Generic;

namespace Zentevik.Obtedex.TherapyDataContainers.PSTD
{
    /// <summary>
    /// Summarized therapy data: the therapy days and the sessions by start time.
    /// </summary>
    public class PatientSummarizedTherapyData
    {
        public List<DateTime> SummarizedDays { get; set; } = new List<DateTime>();
        public SortedList<DateTime, SummarizedSession> SummarizedSessions { get; set; } = new SortedList<DateTime, SummarizedSession>();
    }
}
