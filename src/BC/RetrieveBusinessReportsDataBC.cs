/*
 * Builds the data behind three reports: the cross patient compliance report, its phoned-in
 * variant, and a CCB audit listing of device approvals. The two cross patient builders follow one
 * path. A reports data-access object resolved through DIContext returns patient rows narrowed by
 * SQL fragments from BuildFilterBy and BuildActivePatient. A therapy data-access object then
 * returns per-patient statistics, which are joined onto those rows by PatientID. IsFiltered drops
 * rows below the configured thresholds, and the rest are grouped by office and then by the chosen
 * grouping column. The CCB audit path fetches approval entries and gives each one a localized
 * country name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using Encore.BL;
using Encore.BL.Facades;
using Encore.DAL.Interface.Reporting;
using Encore.DataContainers.BusinessUnits;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Security;
using Encore.DI;
using Encore.ReportsManagement.SqlDA;
using Encore.Utilities;
using Zentevik.Obtedex.ActiveReports.Common.Properties;
using Zentevik.Obtedex.ActiveReports.DataContainers.CCBAudit;
using Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient;

namespace Encore.ReportsManagement.BC
{
    /// <summary>
    /// Has no fields, so each call depends only on its arguments, the current thread principal, the
    /// current security identity and objects resolved from DIContext during the call.
    /// </summary>
    internal class RetrieveBusinessReportsDataBC
    {
        #region Cross Patient

        /// <summary>
        /// Walks the merged patient rows once, in the order the query returns them. A new office
        /// group opens whenever the office ID changes from the previous kept row, and a new
        /// sub-group opens whenever the grouping value changes. An office whose rows are not
        /// adjacent therefore appears as more than one office group. Each sub-group's statistics
        /// are sorted at the end. The method also writes the user's UseNHSNumber setting into
        /// reportSettings.
        /// </summary>
        internal IList<CrossPatientOfficeGroup> BuildCrossPatientGroups(CrossPatientReportSettings reportSettings)
        {
            // Both counters are indexes of the last group added, so -1 means none yet. Each is
            // incremented before the new group is used. deviceModeCount is the index inside the
            // current office group's list.
            var groupCount = -1;
            var deviceModeCount = -1;
            var officeid = -1;
            // These hold the previous kept row's values. They start at -1 and empty so that the
            // first kept row always opens an office group.
            var prevOfficeId = -1;
            var groupBy = string.Empty;
            var prevGroupBy = string.Empty;
            var crossPatientOfficeGroups = new List<CrossPatientOfficeGroup>();
            var officeManagement = new OfficeManagement();

            //set the primary key of the data for makeing a link between therapy data and clinical data.
            var primaryKeyColumns = new DataColumn[1];

            //Fetech the data from db for show in cross patient report.
            var offices = ConvertListToString(reportSettings.Offices, ",");
            // The grouping choice is sent to the query as the enum member name.
            var grpBy = reportSettings.GroupBy.ToString();
            var filterBy = BuildFilterBy(reportSettings.FilterBy, reportSettings.FilterValues);
            var activePat = BuildActivePatient(reportSettings.IncludeDeletedPatients);
            // The data-access object is looked up by name at call time, and the cast fails if the
            // registered object does not implement IReportsManagementDA.
            var reportManagementDataAccess = (IReportsManagementDA) DIContext.GetObject("ReportsManagementDA");
            DataSet dataSet = reportManagementDataAccess.GetCrossPatientData(reportSettings.CompanyID, offices, grpBy, filterBy, activePat,
                                                                             reportSettings.IncludePatientSetupDate, reportSettings.StartTime, reportSettings.EndTime);
            // These columns are empty here. They must exist before GetSummaryData merges the
            // statistics table so that its same-named values land in them.
            dataSet.Tables[0].Columns.Add(new DataColumn("TotalDays", typeof(int)));
            dataSet.Tables[0].Columns.Add(new DataColumn("AvgHoursUse", typeof(float)));
            dataSet.Tables[0].Columns.Add(new DataColumn("PercentCompliant", typeof(float)));
            // Merge matches incoming rows to existing ones by primary key, so PatientID must be
            // the key before GetSummaryData runs.
            primaryKeyColumns[0] = dataSet.Tables[0].Columns["PatientID"];
            dataSet.Tables[0].PrimaryKey = primaryKeyColumns;

            // Runs outside the try block, so failures in the statistics query are not wrapped in
            // the report exception below.
            GetSummaryData(dataSet, reportSettings);

            try
            {
                // The cast requires the thread principal to carry an EncoreIdentity. Any other
                // identity type throws, and the catch block wraps that error.
                var id = (EncoreIdentity) Thread.CurrentPrincipal.Identity;
                var configFacade = AppConfigFacade.Factory();
                var settings = configFacade.GetEntitySettings(EntitySettingDefinitions.OneAsMany(EntitySettingDefinitions.UseNHSNumber), EntityHierarchyLevel.User, id.OfficeId, false);
                var usenhsnumber = settings.GetSettingByDefinition(EntitySettingDefinitions.UseNHSNumber).GetValue<bool>();
                // Stored on the caller's settings object, so the report layer reading
                // reportSettings sees the value after this call.
                reportSettings.UseNHSNumber = usenhsnumber;

                foreach (DataRow sqlRow in dataSet.Tables[0].Rows)
                {
                    // Skipped rows never update prevOfficeId or prevGroupBy, so grouping compares
                    // each kept row only with the previous kept row.
                    if (IsFiltered(sqlRow, reportSettings))
                    {
                        continue;
                    }

                    officeid = Utility.GetSafeInt(sqlRow["PrimaryClinicianOfficeID"]);
                    // One office lookup per run of rows sharing an office ID. The new group copies
                    // the office name and address and the report's minimum compliance.
                    if (officeid != prevOfficeId)
                    {
                        groupCount++;
                        Office officedetail = officeManagement.GetOfficeInfo(officeid);
                        crossPatientOfficeGroups.Add(new CrossPatientOfficeGroup());
                        crossPatientOfficeGroups[groupCount].OfficeName = officedetail.Name;
                        crossPatientOfficeGroups[groupCount].OfficeAddress1 = officedetail.Address.Street1;
                        crossPatientOfficeGroups[groupCount].OfficeAddress2 = officedetail.Address.Street2;
                        crossPatientOfficeGroups[groupCount].City = officedetail.Address.City;
                        crossPatientOfficeGroups[groupCount].State = officedetail.Address.State;
                        crossPatientOfficeGroups[groupCount].Zipcode = officedetail.Address.PostalCode;
                        crossPatientOfficeGroups[groupCount].Country = officedetail.Address.Country;
                        crossPatientOfficeGroups[groupCount].MinimumCompliance = reportSettings.MinimumCompliance;
                        // Resetting both values makes the next check open the first sub-group of
                        // the new office, even if its grouping value equals the previous office's
                        // last one.
                        deviceModeCount = -1;
                        prevGroupBy = string.Empty;
                    }

                    switch (reportSettings.GroupBy)
                    {
                        case CrossPatientFilters.ReportGroup.DeviceMode:
                            groupBy = Utility.GetSafeString(sqlRow["DeviceMode"]);
                            // Rows with no device mode are grouped under the localized NA text
                            // rather than under an empty title.
                            if (groupBy == string.Empty)
                            {
                                groupBy = Zentevik.Obtedex.ActiveReports.Common.Properties.Resources.NA;
                            }

                            // The three ASV variants share one sub-group. GetSummaryData has
                            // already rewritten these values in the table, so this only catches
                            // them if the column still holds the raw text.
                            if (groupBy == "ASV with Auto EPAP" || groupBy == "ASV with Auto EPAP with Flex" || groupBy == "ASV with Auto EPAP with RiseTime")
                            {
                                groupBy = "ASV";
                            }
                            break;
                        case CrossPatientFilters.ReportGroup.PatientInterface:
                            groupBy = Utility.GetSafeString(sqlRow["Mask"]);
                            break;
                        case CrossPatientFilters.ReportGroup.HumidifierType:
                            groupBy = Utility.GetSafeString(sqlRow["Humidifier"]);
                            break;
                        // For NoGroups the value comes from the query's NoGroup column, which lets
                        // the same grouping logic run with a single sub-group per run of equal
                        // values.
                        case CrossPatientFilters.ReportGroup.NoGroups:
                            groupBy = Utility.GetSafeString(sqlRow["NoGroup"]);
                            break;
                    }

                    // The deviceModeCount < 0 test matters when an office's first value equals the
                    // reset prevGroupBy. For example, an empty Mask equals the empty string, and
                    // without this test no sub-group would exist and index -1 would be used below.
                    if (groupBy != prevGroupBy || deviceModeCount < 0)
                    {
                        deviceModeCount++;
                        crossPatientOfficeGroups[groupCount].CrossPatientGroup.Add(new CrossPatientGroup());
                        // The title is looked up by resource key, for example "GroupBy_DeviceMode"
                        // for device-mode grouping.
                        crossPatientOfficeGroups[groupCount].CrossPatientGroup[deviceModeCount].GroupTitle = Resources.ResourceManager.GetString("GroupBy_" + reportSettings.GroupBy);
                        crossPatientOfficeGroups[groupCount].CrossPatientGroup[deviceModeCount].GroupTitleValue = groupBy;
                    }

                    // Display name is "LastName, FirstName".
                    string patientName = Utility.GetSafeString(sqlRow["LastName"]) + ", " + Utility.GetSafeString(sqlRow["FirstName"]);
                    string patUUID = Utility.GetSafeString(sqlRow["PatientUUID"]);
                    string govid = Utility.GetSafeString(sqlRow["GovernmentID"]);
                    int totaldays = Utility.GetSafeInt(sqlRow["TotalDays"]);
                    double avghoursuse = Utility.GetSafeDouble(sqlRow["AvgHoursUse"]);
                    double percentcompliant = Utility.GetSafeDouble(sqlRow["PercentCompliant"]);
                    var patSetUpDate = Utility.GetSafeDateTime(sqlRow["PatientSetupDate"]);

                    // The first activity date passed to the statistics is the prescription-issued
                    // date from the row.
                    DateTime? firstActivityDate = Utility.GetSafeDateTime(sqlRow["RxIssuedOnDate"]);
                    crossPatientOfficeGroups[groupCount].CrossPatientGroup[deviceModeCount].PatientStatistics.Add(new CrossPatientStatistics(patientName, patUUID, govid, totaldays, avghoursuse, percentcompliant, patSetUpDate, firstActivityDate));

                    prevGroupBy = groupBy;
                    prevOfficeId = officeid;
                }
            }
            catch (SystemException systemException)
            {
                // Only SystemException-derived errors are wrapped with a report-specific message,
                // with the cause kept as the inner exception. Others propagate unchanged.
                throw new SystemException("Could not construct groups for cross patient reports", systemException);
            }
            finally
            {
                // The DataSet is disposed whether or not grouping succeeded. The groups hold only
                // values read out of it, so they stay usable.
                if (dataSet != null) dataSet.Dispose();
            }

            // Sorting data
            foreach (CrossPatientOfficeGroup group in crossPatientOfficeGroups)
            {
                // Sorting happens per sub-group, so the office and sub-group order stays the order
                // of the query rows.
                foreach (CrossPatientGroup crossGroup in group.CrossPatientGroup)
                {
                    SortPatientStatistics(crossGroup.PatientStatistics, reportSettings);
                }
            }

            return crossPatientOfficeGroups;
        }

        /// <summary>
        /// Normalises device mode names in the patient table, collects every patient ID, and
        /// fetches therapy statistics for those patients. The statistics are merged into the
        /// patient table by PatientID, filling TotalDays, AvgHoursUse and PercentCompliant.
        /// </summary>
        private void GetSummaryData(DataSet ds, CrossPatientReportSettings reportParameters)
        {
            // The patient ID list is passed to the statistics query as a two-column DataTable. The
            // column order matters because rows are filled by index below.
            var patientIds = new DataTable("udtEntitySetting");
            patientIds.Columns.Add("PatientId", typeof(int));
            patientIds.Columns.Add("EntitySettingDefinitionID", typeof(Int16));

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // Renaming happens in the table itself, so both the grouping and any later reads
                // of DeviceMode see the replaced resource text.
                if (row["DeviceMode"].ToString() == "AutoBiLevel with Rise Time")
                {
                    row["DeviceMode"] = Zentevik.Obtedex.ActiveReports.Common.Properties.Resources.AutoBiLevelWithoutRiseTime;
                }

                if (row["DeviceMode"].ToString() == "Bi-Level with Rise Time")
                {
                    row["DeviceMode"] = Zentevik.Obtedex.ActiveReports.Common.Properties.Resources.BiLevelWithoutRiseTime;
                }

                if (row["DeviceMode"].ToString() == "ASV with Auto EPAP" || row["DeviceMode"].ToString() == "ASV with Auto EPAP with Flex" || row["DeviceMode"].ToString() == "ASV with Auto EPAP with RiseTime")
                {
                    row["DeviceMode"] = Zentevik.Obtedex.ActiveReports.Common.Properties.Resources.ASV;
                }

                // One row is added per patient row, so a patient appearing twice in the query is
                // sent twice. Every row carries 1 in the second column.
                var newPatientRow = patientIds.NewRow();
                newPatientRow[0] = Utility.GetSafeInt(row["PatientID"]);
                newPatientRow[1] = 1;
                patientIds.Rows.Add(newPatientRow);
            }

            // The company ID here comes from the current security identity. The main query in
            // BuildCrossPatientGroups used reportSettings.CompanyID instead.
            var companyId = SecurityFacade.CurrentIdentity.CompanyId;
            var configFacade = AppConfigFacade.Factory();
            var settings = configFacade.GetEntitySettings(EntitySettingDefinitions.OneAsMany(EntitySettingDefinitions.MinHoursPerDay), EntityHierarchyLevel.Company, companyId, false);
            // The company-level MinHoursPerDay setting is read as an int and passed straight
            // through as the usage threshold argument of the statistics query.
            var minutesPerDayToConsiderUsage = settings.GetSettingByDefinition(EntitySettingDefinitions.MinHoursPerDay).GetValue<int>();

            var tdaDataAccess = (ITherapyDataAccess) DIContext.GetObject("TherapyDataAccess");
            DataSet summarydrecords = tdaDataAccess.GetCrossPatientStatistics(companyId, patientIds, "Patient", reportParameters.StartTime, reportParameters.EndTime, minutesPerDayToConsiderUsage, reportParameters.ProcessAllData);
            var primaryKeyColumns1 = new DataColumn[1];
            // Keying the statistics table on PatientID lets Merge update each matching patient row
            // in place rather than only appending rows.
            primaryKeyColumns1[0] = summarydrecords.Tables[0].Columns["PatientID"];
            summarydrecords.Tables[0].PrimaryKey = primaryKeyColumns1;
            // Merge copies values of same-named columns into rows with the same PatientID. A
            // statistics row whose PatientID has no match is added as a new row.
            ds.Tables[0].Merge(summarydrecords.Tables[0]);
        }

        /// <summary>
        /// Returns a SQL fragment that starts with " AND " for the query's filter argument. The
        /// fragment is empty when filterValueId is zero or negative, or when the filter is not one
        /// of the four handled groups.
        /// </summary>
        private string BuildFilterBy(CrossPatientFilters.EntityGroup filter, int filterValueId)
        {
            string filterBy = string.Empty;

            // For example, Physician with id 12 gives " AND ClinicianID = 12", while id 0 gives an
            // empty string and no filtering.
            if (filterValueId > 0)
            {
                switch (filter)
                {
                    case CrossPatientFilters.EntityGroup.Physician:
                        filterBy = " AND ClinicianID = " + filterValueId;
                        break;
                    case CrossPatientFilters.EntityGroup.Insurance:
                        // Insurance matches a patient whose first or second provider slot holds
                        // the ID. The parentheses keep the OR from binding with the surrounding
                        // AND clauses.
                        filterBy = " AND (InsuranceProviderID1 = " + filterValueId + " OR InsuranceProviderID2 = " + filterValueId +
                            ") ";
                        break;
                    case CrossPatientFilters.EntityGroup.SleepDoctor:
                        filterBy = " AND SleepDrID = " + filterValueId;
                        break;
                    case CrossPatientFilters.EntityGroup.SleepLab:
                        filterBy = " AND SleepLabID = " + filterValueId;
                        break;
                }
            }

            return filterBy;
        }

        /// <summary>
        /// A value of 1 yields no restriction, so deleted patients are included. Any other value
        /// yields " AND Active = 1 ".
        /// </summary>
        private string BuildActivePatient(int filterValueId)
        {
            string isActive = string.Empty;
            const int all = 1;
            switch (filterValueId)
            {
                case all:
                    isActive = string.Empty;
                    break;
                default:
                    isActive = " AND Active = 1 ";
                    break;
            }

            return isActive;
        }

        /// <summary>
        /// Sorts the list in place in ascending order according to SortBy. None keeps the query
        /// order. List.Sort is not stable, so patients with equal keys may change relative order.
        /// </summary>
        private void SortPatientStatistics(List<CrossPatientStatistics> stats,
            CrossPatientReportSettings reportParameters)
        {
            switch (reportParameters.SortBy)
            {
                case CrossPatientFilters.SortGroup.None:
                    break;

                case CrossPatientFilters.SortGroup.SortById:
                    // Ordinal comparison orders by character code, so case and accents are
                    // compared by raw value rather than by culture rules.
                    stats.Sort((cps1, cps2) => string.Compare(cps1.PatientId, cps2.PatientId, StringComparison.Ordinal));
                    break;

                case CrossPatientFilters.SortGroup.SortByName:
                    stats.Sort((cps1, cps2) => string.Compare(cps1.PatientName, cps2.PatientName, StringComparison.Ordinal));
                    break;

                case CrossPatientFilters.SortGroup.SortByAHU:
                    // The numeric sorts put the lowest value first.
                    stats.Sort((cps1, cps2) => cps1.AverageHoursOfUse.CompareTo(cps2.AverageHoursOfUse));
                    break;

                case CrossPatientFilters.SortGroup.SortByComp:
                    stats.Sort((cps1, cps2) => cps1.PercentCompliant.CompareTo(cps2.PercentCompliant));
                    break;

                case CrossPatientFilters.SortGroup.SortByDays:
                    stats.Sort((cps1, cps2) => cps1.TotalDays.CompareTo(cps2.TotalDays));
                    break;
            }
        }

        /// <summary>
        /// Returns true when any enabled exclusion rule is hit. The hours-of-use rule applies only
        /// when Exclude is "HoursOfUsage" or "PercentCompliance", and any other text disables it.
        /// </summary>
        private bool IsFiltered(DataRow row, CrossPatientReportSettings reportParameters)
        {
            bool filter = false;
            if (reportParameters.ExcludePatientWithHOU == 1)
            {
                if (reportParameters.Exclude == "HoursOfUsage")
                {
                    // For example, with HoursCounterHOU 4, a patient averaging 3.5 hours is
                    // excluded, while one averaging exactly 4 is kept.
                    if (Utility.GetSafeDouble(row["AvgHoursUse"]) < reportParameters.HoursCounterHOU) filter = true;
                }
                else if (reportParameters.Exclude == "PercentCompliance")
                {
                    // The percent rule reuses HoursCounterHOU as its threshold. A value of 70
                    // therefore excludes patients below 70 percent compliant.
                    if (Utility.GetSafeDouble(row["PercentCompliant"]) < reportParameters.HoursCounterHOU) filter = true;
                }
            }
            if (reportParameters.ExcludePatientWithDOT == 1)
            {
                // The days rule is checked independently, so a patient can be excluded by either
                // rule.
                if (Utility.GetSafeInt(row["TotalDays"]) < reportParameters.HoursCounterDOT) filter = true;
            }

            return filter;
        }

        /// <summary>
        /// Joins the integers with the separator, for example [3, 7, 9] with "," gives "3,7,9". An
        /// empty list gives an empty string.
        /// </summary>
        private string ConvertListToString(IList<int> list, string joinChar)
        {
            var strList = new string[list.Count];
            for (int x = 0; x < list.Count; x++)
            {
                strList[x] = list[x].ToString();
            }
            // Convert Int array to String
            string stringList = String.Join(joinChar, strList);

            return stringList;
        }

        #endregion

        #region Cross Patient Phoned In

        /// <summary>
        /// Builds phoned-in compliance groups keyed by office ID and then by grouping value. Each
        /// patient maps to the list of their phoned-in records. Because dictionaries are used, all
        /// rows for one office or one grouping value share a group even when they are not adjacent.
        /// Like the other builder, it writes the UseNHSNumber setting into reportSettings.
        /// </summary>
        internal IDictionary<int, CrossPatientPhonedInOfficeGroup> BuildCrossPatientPhonedInGroups(CrossPatientReportSettings reportSettings)
        {
            var officeid = -1;
            var prevOfficeId = -1;
            var groupBy = string.Empty;
            var crossPatientOfficeGroups = new Dictionary<int, CrossPatientPhonedInOfficeGroup>();
            var officeManagement = new OfficeManagement();
            
            var reportManagementDataAccess = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");
            var compliance = reportManagementDataAccess.GetCrossPatientPhonedInComplianceData(
                reportSettings.UserName, 
                reportSettings.CompanyID, 
                ConvertListToString(reportSettings.Offices, ","), 
                reportSettings.GroupBy.ToString(), 
                BuildFilterBy(reportSettings.FilterBy, reportSettings.FilterValues), 
                BuildActivePatient(reportSettings.IncludeDeletedPatients)
                );
            // FullName is used only as a sort key for SortByName.
            compliance.Columns.Add(new DataColumn("FullName", Type.GetType("System.String")));
            for (var k = 0; k < compliance.Rows.Count; k++)
            {
                DataRow compliancerow = compliance.Rows[k];
                
                // Same device mode renaming as GetSummaryData, applied to the phoned-in patient
                // table.
                if (compliancerow["DeviceMode"].ToString() == "AutoBiLevel with Rise Time")
                {
                    compliancerow["DeviceMode"] = Zentevik.Obtedex.ActiveReports.Common.Properties.Resources.AutoBiLevelWithoutRiseTime;
                }

                if (compliancerow["DeviceMode"].ToString() == "Bi-Level with Rise Time")
                {
                    compliancerow["DeviceMode"] = Zentevik.Obtedex.ActiveReports.Common.Properties.Resources.BiLevelWithoutRiseTime;
                }

                if (compliancerow["DeviceMode"].ToString() == "ASV with Auto EPAP" || compliancerow["DeviceMode"].ToString() == "ASV with Auto EPAP with Flex" || compliancerow["DeviceMode"].ToString() == "ASV with Auto EPAP with RiseTime")
                {
                    compliancerow["DeviceMode"] = Zentevik.Obtedex.ActiveReports.Common.Properties.Resources.ASV;
                }

                // Sort key is "LastName FirstName" with a space. The displayed name built further
                // down uses a comma.
                var fullname = Utility.GetSafeString(compliancerow["LastName"]) + " " + Utility.GetSafeString(compliancerow["FirstName"]);
                compliance.Rows[k]["FullName"] = fullname;
            }

            var joincompliance = new DataSet();
            // A copy is added because a DataTable can belong to only one DataSet. The copy can
            // join this one whether or not the returned table already has an owner.
            joincompliance.Tables.Add(compliance.Copy());
            var primaryKeyColumns = new DataColumn[1];
            // The primary key makes PatientID unique in the patient table, which the relation
            // below relies on for its parent column.
            primaryKeyColumns[0] = joincompliance.Tables[0].Columns["PatientID"];
            joincompliance.Tables[0].PrimaryKey = primaryKeyColumns;

            // The summary table is keyed by PhoneInComplianceID, so it can hold several phoned-in
            // records per patient.
            var summarycompliance = GetPhonedInSummaryData(joincompliance, reportSettings);
            summarycompliance.TableName = "summaryTable";
           
            joincompliance.Tables.Add(summarycompliance.Copy());
            // Links each patient row to its summary rows through PatientID. The relation's default
            // constraints require every summary PatientID to exist among the patient rows.
            joincompliance.Relations.Add(joincompliance.Tables[0].Columns["PatientID"],
                                         joincompliance.Tables[1].Columns["PatientID"]);

            try
            {
                // Same identity cast and setting read as in BuildCrossPatientGroups, wrapped on
                // failure.
                var id = (EncoreIdentity) Thread.CurrentPrincipal.Identity;
                var configFacade = AppConfigFacade.Factory();
                var settings = configFacade.GetEntitySettings(EntitySettingDefinitions.OneAsMany(EntitySettingDefinitions.UseNHSNumber), EntityHierarchyLevel.User, id.OfficeId, false);
                var usenhsnumber = settings.GetSettingByDefinition(EntitySettingDefinitions.UseNHSNumber).GetValue<bool>();
                reportSettings.UseNHSNumber = usenhsnumber;

                // The only relation added on the patient table is the one above, so this body runs
                // once.
                foreach (DataRelation relcompliance in joincompliance.Tables[0].ChildRelations)
                {
                    // With SortById or SortByName the patients are ordered here. With any other
                    // choice they stay in table order.
                    var patientCompliances = new DataView(joincompliance.Tables[0]);
                    if (reportSettings.SortBy == CrossPatientFilters.SortGroup.SortById)
                    {
                        patientCompliances.Sort = "PatientUUID ASC";
                    }
                    if (reportSettings.SortBy == CrossPatientFilters.SortGroup.SortByName)
                    {
                        patientCompliances.Sort = "FullName ASC";
                    }

                    foreach (DataRowView patient in patientCompliances)
                    {
                        // The child view exposes only this patient's summary rows. The usage-based
                        // sorts order those rows within each patient, not the patients themselves.
                        var patientdetails = patient.CreateChildView(relcompliance);

                        if (reportSettings.SortBy == CrossPatientFilters.SortGroup.SortByAHU)
                        {
                            patientdetails.Sort = "AverageComplianceHours";
                        }
                        if (reportSettings.SortBy == CrossPatientFilters.SortGroup.SortByComp)
                        {
                            patientdetails.Sort = "PercentCompliant";
                        }
                        if (reportSettings.SortBy == CrossPatientFilters.SortGroup.SortByDays)
                        {
                            patientdetails.Sort = "TotalDays";
                        }

                        foreach (DataRowView sqlRow in patientdetails)
                        {
                            // Filtering uses the summary row's computed values, so a patient can
                            // keep some phoned-in records and lose others.
                            if (IsFiltered(sqlRow, reportSettings))
                            {
                                continue;
                            }
                            // Office and grouping come from the patient row, while the statistics
                            // come from the summary row.
                            officeid = Utility.GetSafeInt(patient["PrimaryClinicianOfficeID"]);
                            if (officeid != prevOfficeId)
                            {
                                // The office lookup runs only for an office not yet in the
                                // dictionary. The prevOfficeId test just skips that check for
                                // consecutive rows of one office.
                                if (!crossPatientOfficeGroups.ContainsKey(officeid))
                                {
                                    Office officedetail = officeManagement.GetOfficeInfo(officeid);
                                    crossPatientOfficeGroups.Add(officeid, new CrossPatientPhonedInOfficeGroup());
                                    crossPatientOfficeGroups[officeid].OfficeName = officedetail.Name;
                                    crossPatientOfficeGroups[officeid].OfficeAddress1 = officedetail.Address.Street1;
                                    crossPatientOfficeGroups[officeid].OfficeAddress2 = officedetail.Address.Street2;
                                    crossPatientOfficeGroups[officeid].City = officedetail.Address.City;
                                    crossPatientOfficeGroups[officeid].State = officedetail.Address.State;
                                    crossPatientOfficeGroups[officeid].Zipcode = officedetail.Address.PostalCode;
                                    crossPatientOfficeGroups[officeid].Country = officedetail.Address.Country;
                                    crossPatientOfficeGroups[officeid].MinimumCompliance =  reportSettings.MinimumCompliance;                                    
                                }                                
                            }                                

                            switch (reportSettings.GroupBy)
                            {
                                case CrossPatientFilters.ReportGroup.DeviceMode:
                                    // Unlike the plain report, an empty device mode is not
                                    // replaced with NA, so such patients share an empty-string
                                    // group key.
                                    groupBy = Utility.GetSafeString(patient["DeviceMode"]);
                                    if (groupBy == "ASV with Auto EPAP" || groupBy == "ASV with Auto EPAP with Flex" || groupBy == "ASV with Auto EPAP with RiseTime")
                                    {
                                        groupBy = "ASV";
                                    }
                                    break;
                                case CrossPatientFilters.ReportGroup.PatientInterface:
                                    groupBy = Utility.GetSafeString(patient["Mask"]);
                                    break;
                                case CrossPatientFilters.ReportGroup.HumidifierType:
                                    groupBy = Utility.GetSafeString(patient["Humidifier"]);
                                    break;
                                case CrossPatientFilters.ReportGroup.NoGroups:
                                    groupBy = Utility.GetSafeString(patient["NoGroup"]);
                                    break;
                            }

                            // A sub-group is created on the first record for a grouping value. The
                            // title comes from the "GroupBy_" resource key, as in the plain
                            // report.
                            if (!crossPatientOfficeGroups[officeid].CrossPatientPhonedInGroup.ContainsKey(groupBy))
                            {
                                crossPatientOfficeGroups[officeid].CrossPatientPhonedInGroup.Add(groupBy, new CrossPatientPhonedInGroup());
                                crossPatientOfficeGroups[officeid].CrossPatientPhonedInGroup[groupBy].GroupTitle = Resources.ResourceManager.GetString("GroupBy_" + reportSettings.GroupBy);
                                crossPatientOfficeGroups[officeid].CrossPatientPhonedInGroup[groupBy].GroupTitleValue = groupBy;
                            }
                            
                            var patientName = Utility.GetSafeString(patient["LastName"]) + ", " + Utility.GetSafeString(patient["FirstName"]);

                            // One statistics object per summary row. The identifying fields come
                            // from the patient and the measurements from the phoned-in record.
                            CrossPatientPhonedInStatistics phonedInCompliance = new CrossPatientPhonedInStatistics();
                            phonedInCompliance.PatientId = Utility.GetSafeInt(sqlRow["PatientID"]);
                            phonedInCompliance.FacilityPatientID = Utility.GetSafeString(patient["PatientUUID"]);
                            phonedInCompliance.PatientReference = Utility.GetSafeString(patient["GovernmentID"]);
                            phonedInCompliance.PatientName = patientName;

                            phonedInCompliance.TotalDays = Utility.GetSafeDouble(sqlRow["TotalDays"]);
                            phonedInCompliance.AverageBlowerHours = Utility.GetSafeDouble(sqlRow["AverageBlowerHours"]);
                            phonedInCompliance.AverageComplianceHours = Utility.GetSafeDouble(sqlRow["AverageComplianceHours"]);
                            // Capped at 100 because the computed percentage divides session count
                            // by elapsed days and can exceed 100.
                            phonedInCompliance.PercentCompliant = Math.Min(100, Utility.GetSafeDouble(sqlRow["PercentCompliant"]));                            

                            phonedInCompliance.PhonedInComplianceData.InteractionID = Utility.GetSafeInt(sqlRow["InteractionID"]);
                            phonedInCompliance.PhonedInComplianceData.InteractionTime = Utility.GetSafeDateTime(sqlRow["InteractionTime"]);
                            phonedInCompliance.PhonedInComplianceData.TotalTherapyHours  = Utility.GetSafeDouble(sqlRow["TotalTherapyHours"]);
                            phonedInCompliance.PhonedInComplianceData.TotalSessions4Hours  = Utility.GetSafeInt(sqlRow["TotalSessions4Hours"]);
                            phonedInCompliance.PhonedInComplianceData.Checksum = Utility.GetSafeUint(sqlRow["Checksum"]);
                            phonedInCompliance.PhonedInComplianceData.HumidifierSetting = Utility.GetSafeInt(sqlRow["HumidifierSettings"]);
                            phonedInCompliance.PhonedInComplianceData.TotalBlowerHours = Utility.GetSafeDouble(sqlRow["TotalBlowerHours"]);
                            phonedInCompliance.PhonedInComplianceData.TherapyStartDate = Utility.GetSafeDateTime(sqlRow["TherapyStartDate"]);
                            phonedInCompliance.PhonedInComplianceData.SessionsMoreThan4HoursIn30Days = Utility.GetSafeInt(sqlRow["Sessions4HoursIn30Days"]);
                            phonedInCompliance.PhonedInComplianceData.SessionsMoreThan4HoursIn7Days = Utility.GetSafeInt(sqlRow["Sessions4HoursIn7Days"]);
                            phonedInCompliance.PhonedInComplianceData.TherapyHours30DayAverage = Utility.GetSafeDouble(sqlRow["TherapyHours30DayAvg"]);
                            phonedInCompliance.PhonedInComplianceData.TherapyHours7DayAverage = Utility.GetSafeDouble(sqlRow["TherapyHours7DayAvg"]);

                            // The first record for a patient starts their list, and later records
                            // for the same patient are appended to it.
                            if (!crossPatientOfficeGroups[officeid].CrossPatientPhonedInGroup[groupBy].PatientStatistics.ContainsKey(Utility.GetSafeInt(sqlRow["PatientID"])))
                            {
                                var statisticList = new List<CrossPatientPhonedInStatistics>();
                                statisticList.Add(phonedInCompliance);
                                crossPatientOfficeGroups[officeid].CrossPatientPhonedInGroup[groupBy].PatientStatistics.Add(phonedInCompliance.PatientId, statisticList);
                            }
                            else
                            {
                                crossPatientOfficeGroups[officeid].CrossPatientPhonedInGroup[groupBy].PatientStatistics[phonedInCompliance.PatientId].Add(phonedInCompliance);
                            }

                            // Updated only for rows that pass the filter, mirroring the plain
                            // report.
                            prevOfficeId = officeid;
                        }                        
                    }

                }
            }
            catch (SystemException systemException)
            {
                // Only SystemException-derived errors get the phoned-in message, with the cause
                // kept as the inner exception.
                throw new SystemException("Could not construct groups for cross patient phoned in reports", systemException);
            }
            finally
            {
                // Disposing the joined DataSet happens after all values have been copied into the
                // groups.
                if (joincompliance != null) joincompliance.Dispose();
            }

            return crossPatientOfficeGroups;
        }

        /// <summary>
        /// Fetches phoned-in records for every patient in the table. For each record it derives the
        /// elapsed days from therapy start to the interaction, then computes the average blower
        /// hours, average compliance hours and percent compliant over those days. The result is
        /// returned keyed by PhoneInComplianceID.
        /// </summary>
        private DataTable GetPhonedInSummaryData(DataSet ds, CrossPatientReportSettings reportParameters)
        {
            // Every patient row contributes its ID, in table order, to the query's patient list.
            var totalsessions = new List<int>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                var patientId = Utility.GetSafeInt(row["PatientID"]);
                totalsessions.Add(patientId);
            }

            var companyId = SecurityFacade.CurrentIdentity.CompanyId;

            var tdaDataAccess = (ITherapyDataAccess)DIContext.GetObject("TherapyDataAccess");
            DataSet summarydrecords = tdaDataAccess.GetCrossPatientPhonedInComplianceStatistics(reportParameters.UserName, companyId, totalsessions, "Patient", reportParameters.StartTime, reportParameters.EndTime);
            // The derived columns are added to the fetched table and filled per row below.
            summarydrecords.Tables[0].Columns.Add(new DataColumn("TotalDays", Type.GetType("System.Double")));
            summarydrecords.Tables[0].Columns.Add(new DataColumn("AverageBlowerHours", Type.GetType("System.Double")));
            summarydrecords.Tables[0].Columns.Add(new DataColumn("AverageComplianceHours", Type.GetType("System.Double")));
            summarydrecords.Tables[0].Columns.Add(new DataColumn("PercentCompliant", Type.GetType("System.Double")));

            for (var index = 0; index < summarydrecords.Tables[0].Rows.Count; index++)
            {
                DataRow summarydrecordsrow = summarydrecords.Tables[0].Rows[index];
                // Direct casts require both dates to be present. A null database value fails the
                // cast.
                var therapyStartDate = (DateTime)summarydrecordsrow["TherapyStartDate"];
                var interactionTime = (DateTime)summarydrecordsrow["InteractionTime"];
                // Only the date parts are compared, so the interaction's time of day does not
                // change the day count.
                var totaldays = TimeSpan.FromDays(Utility.DateDiff(Utility.DatePart.Day,
                                                                   Utility.GetSafeDateTime(therapyStartDate.Date),
                                                                   Utility.GetSafeDateTime(interactionTime.Date)));
                double averageblowerhours = 0;
                double averagecomplianceHours = 0;
                double percentcompiant = 0;

                // A record phoned in on the therapy start day counts as one day, so the averages
                // divide by 1 instead of 0.
                if (totaldays.TotalDays == 0)
                {
                    totaldays = TimeSpan.FromDays(1);
                }

                // A negative day count, with the interaction before the therapy start, leaves all
                // three averages at 0.
                if (totaldays.TotalDays > 0)
                {
                    averageblowerhours =
                        Utility.GetSafeDouble(summarydrecordsrow["TotalBlowerHours"]) / totaldays.TotalDays;
                    averagecomplianceHours = Utility.GetSafeDouble(summarydrecordsrow["TotalTherapyHours"]) /
                                             totaldays.TotalDays;
                    // For example, 30 days with 180 therapy hours and 24 sessions over 4 hours
                    // gives an average of 6 hours and 80 percent.
                    percentcompiant = Utility.GetSafeDouble(summarydrecordsrow["TotalSessions4Hours"]) /
                                             totaldays.TotalDays*100;
                }
                
                summarydrecords.Tables[0].Rows[index]["TotalDays"] = totaldays.TotalDays;
                summarydrecords.Tables[0].Rows[index]["AverageBlowerHours"] = averageblowerhours;
                summarydrecords.Tables[0].Rows[index]["AverageComplianceHours"] = averagecomplianceHours;
                summarydrecords.Tables[0].Rows[index]["PercentCompliant"] = percentcompiant;
            }
            // Keyed by record ID rather than PatientID, so several records per patient are
            // allowed.
            summarydrecords.Tables[0].PrimaryKey = new DataColumn[] { summarydrecords.Tables[0].Columns["PhoneInComplianceID"] };

            return summarydrecords.Tables[0];
        }

        /// <summary>
        /// Same rules as the DataRow overload. The hours rule reads AverageComplianceHours, since
        /// phoned-in summary rows have no AvgHoursUse column.
        /// </summary>
        private bool IsFiltered(DataRowView row, CrossPatientReportSettings reportParameters)
        {
            bool filter = false;
            if (reportParameters.ExcludePatientWithHOU == 1)
            {
                if (reportParameters.Exclude == "HoursOfUsage")
                {
                    if (Utility.GetSafeDouble(row["AverageComplianceHours"]) < reportParameters.HoursCounterHOU) filter = true;
                }
                else if (reportParameters.Exclude == "PercentCompliance")
                {
                    if (Utility.GetSafeDouble(row["PercentCompliant"]) < reportParameters.HoursCounterHOU) filter = true;
                }
            }
            if (reportParameters.ExcludePatientWithDOT == 1)
            {
                if (Utility.GetSafeInt(row["TotalDays"]) < reportParameters.HoursCounterDOT) filter = true;
            }

            return filter;
        }

        #endregion

        #region CCB Audit
        /// <summary>
        /// Fetches the audit entries for one CCB number, fills their country names, and wraps them
        /// in a CCBAuditData.
        /// </summary>
        internal  CCBAuditData GetCCBAuditData(string ccbNumber)
        {
            var reportManagementDataAccess = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");
            
            var ccbAuditEntries = reportManagementDataAccess.GetCCBAuditData(ccbNumber);
            // The names are filled in place on the returned entries, so the same list is passed
            // on.
            ccbAuditEntries = FillCountryNames(ccbAuditEntries);

            return new CCBAuditData()
                       {
                           DeviceApprovals = ccbAuditEntries
                       };
        }

        /// <summary>
        /// Sets CountryName on every entry. Each distinct country ID is converted once and the
        /// result reused for later entries with the same ID.
        /// </summary>
        private List<DeviceApprovalAuditEntryData> FillCountryNames(List<DeviceApprovalAuditEntryData> auditLog)
        {
           IDictionary<int, string> countryIdToCountryName = new Dictionary<int, string>();
            foreach (DeviceApprovalAuditEntryData data in auditLog)
            {
                // The cache lives only for this call.
                if (!countryIdToCountryName.Keys.Contains(data.CountryId))
                {
                    countryIdToCountryName.Add(data.CountryId, GetLocalizedCountryNameFromId(data.CountryId));
                }
                data.CountryName = countryIdToCountryName[data.CountryId];
            }

            return auditLog;
        }

        /// <summary>
        /// Turns a numeric country ID into the text that the Country enum's TypeDescriptor
        /// converter produces for the matching member.
        /// </summary>
        private string GetLocalizedCountryNameFromId(int countryId)
        {
            // The cast accepts any int, even one with no named Country member.
            var country = (DataContainers.Country)countryId;
            Type enumType = typeof(DataContainers.Country);
            System.ComponentModel.TypeConverter enumConverter = System.ComponentModel.TypeDescriptor.GetConverter(enumType);
            // Enum.GetName returns null for an ID with no named member, and Enum.Parse then throws
            // on that null.
            var stringvalue = Enum.GetName(enumType, country);
            // The result depends on the TypeConverter that TypeDescriptor reports for Country.
            // With the default enum converter this is just the member name.
            var localizedValue = enumConverter.ConvertToString(Enum.Parse(typeof(DataContainers.Country), stringvalue));

            return localizedValue;
        }
        #endregion

    }
}
