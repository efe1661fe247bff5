// Stand-in for the device-format prescription converter.
using System;
using Encore.DataContainers.Prescription;
using Zentevik.Obtedex.TherapyDataContainers.PSTD;

namespace Encore.BL.PrescriptionConversion
{
    /// <summary>
    /// Stand-in: turns the prescription a device ran into an Encore prescription.
    /// </summary>
    public static class PrescriptionConverter
    {
        public static DeviceRxData ConvertUDFRxToEncoreRx(int patientId, SessionInformation session, DeviceRxData deviceRx, double patientTimeZoneOffset)
        {
            throw new NotImplementedException();
        }
    }
}
