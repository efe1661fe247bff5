using Encore.Utilities.DataContainers;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Office (facility) as shown on a report.
    /// </summary>
    public class Office
    {
        public string FacilityName { get; set; }
        public object FacilityLogo { get; set; }
        public AddressDC OfficeAddress { get; set; }
    }
}
