using System;
using System.Collections.Generic;
using Encore.ReportTemplateManagement.Contract.DataContainers;
using Encore.ReportTemplateManagement.Contract.Interfaces;
using Encore.SqlServer.Contract;

namespace Encore.ReportTemplateManagement
{
    /// <summary>
    /// Report templates, from the database.
    /// </summary>
    public class ReportTemplateManager : DALBase, IReportTemplateManagement
    {
        public ReportTemplateDC GetTemplateByID(int templateId)
        {
            throw new NotImplementedException();
        }

        public IList<ReportTemplateDC> GetCurrentUserTemplates()
        {
            throw new NotImplementedException();
        }
    }
}
