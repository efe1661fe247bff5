using System;
using System.Collections.Generic;
using Zentevik.Obtedex.TherapyDataContainers.PSTD;

namespace Zentevik.Obtedex.TherapyDataContainers.PTD
{
    /// <summary>
    /// Therapy data as read from a device: its sessions by start time.
    /// </summary>
    public class PatientTherapyDeviceData
    {
        public SortedList<DateTime, SessionInformation> Sessions { get; set; } = new SortedList<DateTime, SessionInformation>();
    }
}
