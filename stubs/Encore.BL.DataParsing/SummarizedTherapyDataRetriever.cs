// Stand-in for the device-file parser. It reads a plain text file instead of a device's format:
// UTF-8, one session a line, "start,end" as UTC times (e.g. "2026-03-01 22:30:00,2026-03-02 06:00:00");
// blank lines are skipped. Each session is moved to the client's time by the offset and belongs to
// the therapy day that begins at startOfDayHour.
using System;
using System.Globalization;
using System.Text;
using Encore.Utilities;
using Zentevik.Obtedex.TherapyDataContainers.PSTD;
using Zentevik.Obtedex.TherapyDataContainers.PTD;

namespace Encore.BL.DataParsing
{
    /// <summary>
    /// Stand-in: reads a referral patient's device file.
    /// </summary>
    public static class SummarizedTherapyDataRetriever
    {
        /// <summary>
        /// Stand-in: the text file's sessions in the client's time, and their therapy days.
        /// </summary>
        public static PatientTherapyDeviceData ProcessReferralPatientData(byte[] data, int startOfDayHour, double clientOffset, out PatientSummarizedTherapyData summarizedTherapyData)
        {
            var ptd = new PatientTherapyDeviceData();
            summarizedTherapyData = new PatientSummarizedTherapyData();

            string[] lines = Encoding.UTF8.GetString(data).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            foreach (string line in lines)
            {
                string[] times = line.Split(',');
                var session = new SessionInformation
                {
                    StartTime = Utility.ToLocalTime(DateTime.Parse(times[0], CultureInfo.InvariantCulture), clientOffset),
                    EndTime = Utility.ToLocalTime(DateTime.Parse(times[1], CultureInfo.InvariantCulture), clientOffset)
                };
                ptd.Sessions[session.StartTime] = session;
                summarizedTherapyData.SummarizedSessions[session.StartTime] = new SummarizedSession { Information = session };

                DateTime day = session.StartTime.AddHours(-startOfDayHour).Date;
                if (!summarizedTherapyData.SummarizedDays.Contains(day))
                {
                    summarizedTherapyData.SummarizedDays.Add(day);
                }
            }
            summarizedTherapyData.SummarizedDays.Sort();
            return ptd;
        }
    }
}
