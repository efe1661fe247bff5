// Stand-in for the device-file parser.
using System;
using Zentevik.Obtedex.TherapyDataContainers.PSTD;
using Zentevik.Obtedex.TherapyDataContainers.PTD;

namespace Encore.BL.DataParsing
{
    /// <summary>
    /// Stand-in: reads a referral patient's device file.
    /// </summary>
    public static class SummarizedTherapyDataRetriever
    {
        public static PatientTherapyDeviceData ProcessReferralPatientData(byte[] data, int startOfDayHour, double clientOffset, out PatientSummarizedTherapyData summarizedTherapyData)
        {
            throw new NotImplementedException();
        }
    }
}
