namespace Encore.ReportTemplateManagement.Contract.DataContainers
{
    /// <summary>
    /// A stored component of a report template.
    /// </summary>
    public class ReportComponentDC
    {
        public string Component { get; set; }
        public bool DateSupported { get; set; }
        public int Order { get; set; }
        public string SectionType { get; set; }
        public string Type { get; set; }
    }
}
