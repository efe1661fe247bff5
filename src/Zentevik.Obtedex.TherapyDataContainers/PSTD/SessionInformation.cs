using System;

namespace Zentevik.Obtedex.TherapyDataContainers.PSTD
{
    /// <summary>
    /// Start and end of a therapy session, in the patient's time.
    /// </summary>
    public class SessionInformation
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
