/*
 * Groups the option enums of the cross-patient reports. Members take numbers from their order, so
 * reordering changes stored or passed values.
 */
namespace Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient
{
    /// <summary>
    /// Choices of the cross-patient reports.
    /// </summary>
    public static class CrossPatientFilters
    {
        /// <summary>
        /// DeviceMode is 0, so a settings object left unset groups by device mode.
        /// </summary>
        public enum ReportGroup
        {
            DeviceMode,
            PatientInterface,
            HumidifierType,
            NoGroups
        }

        public enum EntityGroup
        {
            Physician,
            Insurance,
            SleepDoctor,
            SleepLab
        }

        /// <summary>
        /// None is 0 and is the default of an unset SortBy.
        /// </summary>
        public enum SortGroup
        {
            None,
            SortById,
            SortByName,
            SortByAHU,
            SortByComp,
            SortByDays
        }
    }
}
