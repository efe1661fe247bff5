using System.Collections.Generic;
using Encore.ReportTemplateManagement.Contract.DataContainers;

namespace Encore.ReportTemplateManagement.Contract.Interfaces
{
    /// <summary>
    /// Report templates.
    /// </summary>
    public interface IReportTemplateManagement
    {
        ReportTemplateDC GetTemplateByID(int templateId);

        IList<ReportTemplateDC> GetCurrentUserTemplates();
    }
}
