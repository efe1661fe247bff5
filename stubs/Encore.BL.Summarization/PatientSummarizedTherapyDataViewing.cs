// Stand-in for the therapy-data summarization engine: builds a view holding the patient, the day
// range asked for (or the range of the interaction's download, or of the data handed in) and the
// excluded days. It summarizes nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Encore.DI;
using Encore.ReportsManagement.SqlDA;
using Zentevik.Obtedex.TherapyDataContainers.PSTD;

namespace Encore.BL.Summarization.PTD.View
{
    /// <summary>
    /// Stand-in: builds views over a day range.
    /// </summary>
    public static class PatientSummarizedTherapyDataViewing
    {
        /// <summary>
        /// Stand-in: a view of the patient over the days from start to end.
        /// </summary>
        public static void View(int patientId, EncoreDay start, EncoreDay end, List<DateTime> excludedDays, out PatientSummarizedTherapyDataView view)
        {
            view = new PatientSummarizedTherapyDataView
            {
                PatientId = patientId,
                Day = start,
                DataStartDate = start.Date,
                DataEndDate = end.Date,
                ExcludedDays = excludedDays ?? new List<DateTime>()
            };
        }

        /// <summary>
        /// Stand-in: a view of the patient over the days of the interaction's download.
        /// </summary>
        public static void View(int patientId, int interactionId, List<DateTime> excludedDays, out PatientSummarizedTherapyDataView view)
        {
            var reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");
            Tuple<DateTime, DateTime, bool> download = reportsDA.GetDownloadEndpointsByInteractionId(interactionId);
            View(patientId, new EncoreDay(download.Item1), new EncoreDay(download.Item2), excludedDays, out view);
        }

        /// <summary>
        /// Stand-in: a view of the patient over the days of the data.
        /// </summary>
        public static void View(int patientId, PatientSummarizedTherapyData data, List<DateTime> excludedDays, out PatientSummarizedTherapyDataView view)
        {
            DateTime start = data.SummarizedDays.Count > 0 ? data.SummarizedDays.Min() : DateTime.MinValue;
            DateTime end = data.SummarizedDays.Count > 0 ? data.SummarizedDays.Max() : DateTime.MinValue;
            View(patientId, new EncoreDay(start), new EncoreDay(end), excludedDays, out view);
        }
    }
}
