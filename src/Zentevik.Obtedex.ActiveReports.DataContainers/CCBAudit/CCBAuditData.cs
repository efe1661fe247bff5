using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.CCBAudit
{
    /// <summary>
    /// Device approval changes of one CCB ticket.
    /// </summary>
    public class CCBAuditData
    {
        public List<DeviceApprovalAuditEntryData> DeviceApprovals { get; set; }
    }
}
