namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// One component of a report template.
    /// </summary>
    public class ReportComponent
    {
        public string Component { get; set; }
        public bool DateSupported { get; set; }
        public int Order { get; set; }
        public string SectionType { get; set; }
        public string Type { get; set; }
    }
}
