using System.Collections.Generic;
using Encore.ReportTemplateManagement.Contract.DataContainers;

namespace Encore.ReportTemplateManagement.Contract.Interfaces
{
    /// <summary>
    /// Report templates.
    /// </summary>
    public interface IReportTemplateManagement
    {
        /// <summary>
        /// Gets the template with its components.
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        ReportTemplateDC GetTemplateByID(int templateId);

        /// <summary>
        /// Gets the system templates and the current user's own.
        /// </summary>
        /// <returns></returns>
        IList<ReportTemplateDC> GetCurrentUserTemplates();
    }
}
