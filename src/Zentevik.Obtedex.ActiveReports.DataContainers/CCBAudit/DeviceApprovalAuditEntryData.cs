/*
 * Records one approval change for a device in a country as before and after values of three flags.
 * A flag changed when its Previous and Current values differ.
 */
using System;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.CCBAudit
{
    /// <summary>
    /// One device approval change.
    /// </summary>
    public class DeviceApprovalAuditEntryData
    {
        public int CountryId { get; set; }
        public string CountryName { get; set; }
        public string DeviceDescription { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// Time the change was recorded, used to order the entries.
        /// </summary>
        public DateTime DateCreated { get; set; }
        public bool PreviousEnabledState { get; set; }
        public bool CurrentEnabledState { get; set; }
        public bool PreviousRxRemotelyState { get; set; }
        public bool CurrentRxRemotelyState { get; set; }
        public bool PreviousRxToCardState { get; set; }
        public bool CurrentRxToCardState { get; set; }
    }
}
