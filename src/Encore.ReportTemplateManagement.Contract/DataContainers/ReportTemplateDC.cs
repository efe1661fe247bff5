/*
 * Holds one report template: an optional id, its display and raw names, and its components. The
 * component list starts empty, so readers can add to it directly.
 */
using System.Collections.Generic;

namespace Encore.ReportTemplateManagement.Contract.DataContainers
{
    /// <summary>
    /// A stored report template.
    /// </summary>
    public class ReportTemplateDC
    {
        public int? TemplateID { get; set; }
        public string TemplateName { get; set; }
        public string RawTemplateName { get; set; }
        public List<ReportComponentDC> ReportComponents { get; set; } = new List<ReportComponentDC>();
    }
}
