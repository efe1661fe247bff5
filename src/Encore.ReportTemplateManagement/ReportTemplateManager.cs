/*
 * Reads report templates through stored procedures, using DBEncore and Username from DALBase.
 * GetTemplateByID expects two result sets: the template row first, then its component rows.
 * GetCurrentUserTemplates reads only template rows for the current user. Both build the template
 * fields with ReadTemplate, which reads one row at the reader's current position.
 */
using System.Collections.Generic;
using System.Data;
using Encore.ReportTemplateManagement.Contract.DataContainers;
using Encore.ReportTemplateManagement.Contract.Interfaces;
using Encore.SqlServer.Contract;
using Encore.Utilities;

namespace Encore.ReportTemplateManagement
{
    /// <summary>
    /// Report templates, from the database.
    /// </summary>
    public class ReportTemplateManager : DALBase, IReportTemplateManagement
    {
        /// <summary>
        /// The template with its components in order; null when there is no such template.
        /// </summary>
        public ReportTemplateDC GetTemplateByID(int templateId)
        {
            // Stays null when the first result set has no row, which is how a missing template is
            // reported.
            ReportTemplateDC template = null;
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetReportTemplateByID"))
            {
                command.AddInParameter("@TemplateID", SqlDbType.Int, templateId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    if (reader.Read())
                    {
                        template = ReadTemplate(reader);
                        // Moves to the component result set; without it, the loop would read
                        // further rows of the template set. Components are read only when a
                        // template row was found.
                        reader.NextResult();
                        while (reader.Read())
                        {
                            // Components are added in the order returned; Order is copied from
                            // ComponentOrder, but the list is not sorted here.
                            template.ReportComponents.Add(new ReportComponentDC
                            {
                                Component = Utility.GetSafeString(reader["Component"]),
                                DateSupported = Utility.GetSafeBoolean(reader["DateSupported"]),
                                Order = Utility.GetSafeInt(reader["ComponentOrder"]),
                                SectionType = Utility.GetSafeString(reader["SectionType"]),
                                Type = Utility.GetSafeString(reader["Type"])
                            });
                        }
                    }
                }
            }
            return template;
        }

        /// <summary>
        /// The system templates and the current user's own, without their components.
        /// </summary>
        public IList<ReportTemplateDC> GetCurrentUserTemplates()
        {
            var templates = new List<ReportTemplateDC>();
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetReportTemplatesByUser"))
            {
                // Selects by user name, not by user id.
                command.AddInParameter("@UserName", SqlDbType.NVarChar, Username);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    while (reader.Read())
                    {
                        // Each template's ReportComponents stays empty here; GetTemplateByID must
                        // be called to fill it.
                        templates.Add(ReadTemplate(reader));
                    }
                }
            }
            return templates;
        }

        /// <summary>
        /// The reader must already be positioned on a template row; this method reads columns and
        /// does not advance the reader.
        /// </summary>
        private static ReportTemplateDC ReadTemplate(IDataReader reader)
        {
            return new ReportTemplateDC
            {
                TemplateID = Utility.GetSafeInt(reader["TemplateID"]),
                TemplateName = Utility.GetSafeString(reader["TemplateName"]),
                RawTemplateName = Utility.GetSafeString(reader["RawTemplateName"])
            };
        }
    }
}
