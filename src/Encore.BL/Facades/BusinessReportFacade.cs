/*
 * Builds business report data from stored procedures. Two reads return lists of row objects for
 * the company of SecurityFacade.CurrentIdentity. Two others return CSV spreadsheets for the
 * company of an identity passed in as an argument. The list reads map each reader row through
 * Utility's GetSafe helpers, and the mask read also works out how many days remain before a mask
 * is due. The spreadsheet reads fill a DataTable and hand it to CsvSpreadsheet.Write, and the
 * caller receives the new MemoryStream it returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Encore.DataContainers;
using Encore.DataContainers.Security;
using Encore.SqlServer.Contract;
using Encore.Utilities;
using Encore.Utilities.DataContainers;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Business report data of the caller's company.
    /// </summary>
    public class BusinessReportFacade : DALBase
    {
        /// <summary>
        /// A new BusinessReportFacade.
        /// </summary>
        public static BusinessReportFacade Factory()
        {
            return new BusinessReportFacade();
        }

        /// <summary>
        /// The caller's company's patients with a mask prescription and a replacement period; the
        /// last mask expires the months × 30 days after it was prescribed.
        /// </summary>
        public IList<MaskReplacementDetails> GetMaskReplacementCandidates()
        {
            // The list gets one entry per row, in the order the procedure returns them. It is
            // empty, not null, when the company has no rows.
            var candidates = new List<MaskReplacementDetails>();
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetMaskReplacementCandidates"))
            {
                // The company comes from the current identity, not from an argument, so the
                // caller's security context decides whose patients are listed.
                command.AddInParameter("@CompanyID", SqlDbType.Int, SecurityFacade.CurrentIdentity.CompanyId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    while (reader.Read())
                    {
                        DateTime prescribed = Utility.GetSafeDateTime(reader["PrescriptionDate"]);
                        int months = Utility.GetSafeInt(reader["MaskReplacementMonths"]);
                        // DaysToExpire counts each month as 30 days, starting from the date part
                        // of the prescription and measured against today. For example, months 6
                        // gives prescribed.Date plus 180 days; if that falls 20 days after today
                        // the value is 20, and five days past it the value is -5. With months 0
                        // the value is minus the days since prescribing. MaskReplacementRate shows
                        // the same months as English text, for example 6 becomes "Every 6 months".
                        candidates.Add(new MaskReplacementDetails
                        {
                            DaysToExpire = (prescribed.Date.AddDays(months * 30) - DateTime.Today).Days,
                            LastMaskPrescriptionDate = prescribed,
                            InteractionID = Utility.GetSafeInt(reader["InteractionID"]),
                            LastMaskPrescriptionMaskType = Utility.GetSafeString(reader["Description"]),
                            MaskReplacementRate = string.Format("Every {0} months", months),
                            MaskReplacementMonths = months,
                            InsuranceName = Utility.GetSafeString(reader["ProviderName"]),
                            PlanName = Utility.GetSafeString(reader["PlanName"]),
                            ClinicianName = Utility.FormatFullName(new PersonNameDC
                            {
                                Title = Utility.GetSafeString(reader["ClinicianTitle"]),
                                FirstName = Utility.GetSafeString(reader["ClinicianFirstName"]),
                                LastName = Utility.GetSafeString(reader["ClinicianLastName"])
                            }),
                            Email = Utility.GetSafeString(reader["Email"]),
                            HomePhone = Utility.GetSafeString(reader["HomePhone"]),
                            PostalCode = Utility.GetSafeString(reader["PostalCode"]),
                            State = Utility.GetSafeString(reader["State"]),
                            City = Utility.GetSafeString(reader["City"]),
                            Address1 = Utility.GetSafeString(reader["Address1"]),
                            Address2 = Utility.GetSafeString(reader["Address2"]),
                            LastName = Utility.GetSafeString(reader["LastName"]),
                            FirstName = Utility.GetSafeString(reader["FirstName"]),
                            Active = Utility.GetSafeBoolean(reader["Active"])
                        });
                    }
                }
            }
            return candidates;
        }

        /// <summary>
        /// Every patient of the caller's company.
        /// </summary>
        public IList<FullDemographicsDetails> GetFullDemographics()
        {
            // The list gets one entry per patient row, in the procedure's order, and is empty, not
            // null, when there are none.
            var patients = new List<FullDemographicsDetails>();
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetFullDemographics"))
            {
                // As in the mask read, the company is taken from the current identity.
                command.AddInParameter("@CompanyID", SqlDbType.Int, SecurityFacade.CurrentIdentity.CompanyId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    while (reader.Read())
                    {
                        // Dates use GetSafeNullableDateTime, so a missing birth, setup,
                        // prescription, compliance or last-interaction date can stay null instead
                        // of taking a default. PatientID is filled from the UUID column as a
                        // string. LastInteractionType is a plain cast from an int, so a number
                        // with no InteractionTypes member still passes through as that number.
                        patients.Add(new FullDemographicsDetails
                        {
                            PatientID = Utility.GetSafeString(reader["PatientUUID"]),
                            FirstName = Utility.GetSafeString(reader["FirstName"]),
                            MiddleName = Utility.GetSafeString(reader["MiddleName"]),
                            LastName = Utility.GetSafeString(reader["LastName"]),
                            DateOfBirth = Utility.GetSafeNullableDateTime(reader["BirthDate"]),
                            SetupDate = Utility.GetSafeNullableDateTime(reader["SetupDate"]),
                            Address1 = Utility.GetSafeString(reader["Address1"]),
                            Address2 = Utility.GetSafeString(reader["Address2"]),
                            City = Utility.GetSafeString(reader["City"]),
                            State = Utility.GetSafeString(reader["State"]),
                            PostalCode = Utility.GetSafeString(reader["PostalCode"]),
                            Country = Utility.GetSafeString(reader["Country"]),
                            HomePhone = Utility.GetSafeString(reader["HomePhone"]),
                            WorkPhone = Utility.GetSafeString(reader["WorkPhone"]),
                            AlternatePhone = Utility.GetSafeString(reader["AlternatePhone"]),
                            Fax = Utility.GetSafeString(reader["Fax"]),
                            Email = Utility.GetSafeString(reader["Email"]),
                            BestContactTime = Utility.GetSafeString(reader["BestTimeToContact"]),
                            PatientReference = Utility.GetSafeString(reader["GovernmentID"]),
                            PrimaryInsuranceProvider = Utility.GetSafeString(reader["PrimaryInsuranceProvider"]),
                            PrimaryInsurancePlan = Utility.GetSafeString(reader["PrimaryInsurancePlan"]),
                            SecondaryInsuranceProvider = Utility.GetSafeString(reader["SecondaryInsuranceProvider"]),
                            SecondaryInsurancePlan = Utility.GetSafeString(reader["SecondaryInsurancePlan"]),
                            DMEOffice = Utility.GetSafeString(reader["DMEOffice"]),
                            DMEClinicianFirstName = Utility.GetSafeString(reader["ClinicianFirstName"]),
                            DMEClinicianLastName = Utility.GetSafeString(reader["ClinicianLastName"]),
                            DMEClinicianTitle = Utility.GetSafeString(reader["ClinicianTitle"]),
                            PCPFirstName = Utility.GetSafeString(reader["PCPFirstName"]),
                            PCPLastName = Utility.GetSafeString(reader["PCPLastName"]),
                            PCPTitle = Utility.GetSafeString(reader["PCPTitle"]),
                            SleepPhysicianFirstName = Utility.GetSafeString(reader["SleepDrFirstName"]),
                            SleepPhysicianLastName = Utility.GetSafeString(reader["SleepDrLastName"]),
                            SleepPhysicianTitle = Utility.GetSafeString(reader["SleepDrTitle"]),
                            SleepLabName = Utility.GetSafeString(reader["SleepLabName"]),
                            TherapyMode = Utility.GetSafeString(reader["TherapyMode"]),
                            TherapyDevice = Utility.GetSafeString(reader["TherapyDevice"]),
                            ComplianceDataStart = Utility.GetSafeNullableDateTime(reader["ComplianceDataStart"]),
                            Mask = Utility.GetSafeString(reader["Mask"]),
                            MaskRxDate = Utility.GetSafeNullableDateTime(reader["MaskRxDate"]),
                            Humidifier = Utility.GetSafeString(reader["Humidifier"]),
                            HumidifierRxDate = Utility.GetSafeNullableDateTime(reader["HumidifierRxDate"]),
                            Active = Utility.GetSafeBoolean(reader["Active"]),
                            LastInteractionDate = Utility.GetSafeNullableDateTime(reader["LastInteractionDate"]),
                            LastInteractionType = (InteractionTypes)Utility.GetSafeInt(reader["LastInteractionType"])
                        });
                    }
                }
            }
            return patients;
        }

        /// <summary>
        /// The equipment the offices handed out between the dates, of the types asked, with a
        /// count per office and equipment type, as a CSV spreadsheet.
        /// </summary>
        public MemoryStream GetDispensingReportDetails(string softwareVersion, DateTime startDate, DateTime endDate, List<int> offices, List<EquipmentType> equipmentTypeList, bool currentPrescription, bool useNHSNumberFeature, EncoreIdentity identity)
        {
            // Unlike the list reads, the company here comes from the identity argument, not from
            // SecurityFacade.
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetDispensingReport"))
            {
                command.AddInParameter("@CompanyID", SqlDbType.Int, identity.CompanyId);
                command.AddInParameter("@StartDate", SqlDbType.DateTime, startDate);
                command.AddInParameter("@EndDate", SqlDbType.DateTime, endDate);
                // Offices are sent as one comma-joined string: for example, offices 3, 7 and 12
                // become "3,7,12", and an empty list gives an empty string. A null list makes
                // string.Join throw ArgumentNullException.
                command.AddInParameter("@Offices", SqlDbType.NVarChar, string.Join(",", offices));
                // Equipment types are sent the same way. ConvertAll casts each enum to int first,
                // so the string holds numbers rather than member names.
                command.AddInParameter("@EquipmentTypes", SqlDbType.NVarChar, string.Join(",", equipmentTypeList.ConvertAll(t => (int)t)));
                command.AddInParameter("@CurrentPrescription", SqlDbType.Bit, currentPrescription);
                command.AddInParameter("@UseNHSNumber", SqlDbType.Bit, useNHSNumberFeature);
                // The table is disposed when this block ends. By then Write has already copied its
                // contents into the bytes of the returned stream, so the stream does not depend on
                // the table.
                using (DataTable table = DBEncore.GetDataTable(command))
                {
                    // A MemoryStream built over a byte array starts at position 0, so the caller
                    // can read it straight away without seeking. The caller owns the stream.
                    return CsvSpreadsheet.Write(table);
                }
            }
        }

        /// <summary>
        /// The users of the caller's company, as a CSV spreadsheet.
        /// </summary>
        public MemoryStream GetCompanyUserReportDetails(string softwareVersion, EncoreIdentity identity)
        {
            // Same pattern as the dispensing report: the company comes from the identity argument,
            // and the procedure's table is turned into a CSV stream.
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetCompanyUsers"))
            {
                command.AddInParameter("@CompanyID", SqlDbType.Int, identity.CompanyId);
                using (DataTable table = DBEncore.GetDataTable(command))
                {
                    // The returned stream is independent of the disposed table and starts at
                    // position 0.
                    return CsvSpreadsheet.Write(table);
                }
            }
        }
    }
}
