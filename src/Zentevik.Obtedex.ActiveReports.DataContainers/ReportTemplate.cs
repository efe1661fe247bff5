using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Report template with its components.
    /// </summary>
    public class ReportTemplate
    {
        public string TemplateName { get; set; }
        public List<ReportComponent> ReportComponents { get; set; }
    }
}
