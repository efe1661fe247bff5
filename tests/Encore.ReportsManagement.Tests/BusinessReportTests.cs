/*
 * Exercises the business-report worker against a seeded test database. Each test signs in a new
 * user, which brings its own company and office, then seeds rows through TestDb and the insert
 * helpers at the bottom. It then calls one worker method and checks the figures or CSV lines that
 * come back. Every seeded record hangs off an interaction created with TestDb.AddInteraction.
 * Usage figures are measured against the company MinHoursPerDay that SignInUser sets. The
 * spreadsheet methods need the BusinessReports role and write audit rows, which AuditRows counts
 * by user, company and office.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Encore.DataContainers;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Security;
using Encore.Exception;
using Encore.ReportsManagement.Contract.Factories;
using Encore.ReportsManagement.Contract.Interfaces;
using Encore.SqlServer.Contract;
using MySqlConnector;
using Xunit;
using Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient;

namespace Encore.ReportsManagement.Tests
{
    public class BusinessReportTests
    {
        /// <summary>
        /// Fixed reference day that anchors the seeded usage and the report ranges, so day counts
        /// and the dispensed dates in the CSV lines come out the same on every run; only the mask
        /// test uses DateTime.Today instead.
        /// </summary>
        private static readonly DateTime _day = new DateTime(2026, 3, 1);

        /// <summary>
        /// xUnit builds a new instance of the test class for each test, so each test resolves its
        /// own worker through the factory.
        /// </summary>
        private readonly IRetrieveBusinessReportData _worker = ReportsManagementFactory.GetObject<IRetrieveBusinessReportData>();

        [Fact]
        public void BuildCrossPatientGroups_GroupsByOfficeAndRenamedModeWithUsageFigures()
        {
            var user = SignInUser();
            int officeB = TestDb.AddOffice(user.CompanyId, "Branch");
            // p1 has 300 and 120 minutes on two days: (300+120)/2 = 210 minutes = 3.5 hours, and
            // only the 300-minute day reaches the 240-minute minimum, so 1 of 2 days gives 50%.
            int p1 = AddPatient(user, user.OfficeId, "Zed", "AutoBiLevel with Rise Time", 300, 120);
            // p2's 240 minutes on _day equal the minimum exactly and still count as compliant: 4
            // hours and 100%. The 600 minutes five days earlier lie before StartTime and are left
            // out of p2's figures.
            int p2 = AddPatient(user, officeB, "Bea", "CPAP", 240);
            AddUsage(p2, _day.AddDays(-5), 600); // before the range
            // The plain AutoBiLevel mode falls into the same group as the longer AutoBiLevel mode
            // name; its average is 6 hours.
            AddPatient(user, user.OfficeId, "Amy", "AutoBiLevel", 360, 360, 360);
            // This mode name is reported under the ASV group title, which comes ahead of
            // AutoBiLevel in the result.
            AddPatient(user, user.OfficeId, "Ned", "ASV with Auto EPAP", 60);
            var settings = CrossSettings(user, user.OfficeId, officeB);
            // Sorting by average hours of use puts p1 (3.5 hours) ahead of the 6-hour patient, so
            // the order within a group is ascending.
            settings.SortBy = CrossPatientFilters.SortGroup.SortByAHU;

            var offices = _worker.BuildCrossPatientGroups(settings);

            // The user's office comes before the branch, the same order as settings.Offices; the
            // first name is the one TestDb gives the company's default office.
            Assert.Equal(new[] { "Office " + user.CompanyId, "Branch" }, offices.Select(o => o.OfficeName));
            Assert.Equal(new[] { "ASV", "AutoBiLevel" }, offices[0].CrossPatientGroup.Select(g => g.GroupTitleValue));
            Assert.Equal("Device Mode", offices[0].CrossPatientGroup[0].GroupTitle);
            var autoBiLevel = offices[0].CrossPatientGroup[1].PatientStatistics;
            Assert.Equal(new[] { "Ient, Zed", "Ient, Amy" }, autoBiLevel.Select(s => s.PatientName));
            // PatientId carries TestDb's UUID text for the patient, not the numeric id.
            Assert.Equal("UUID-" + p1, autoBiLevel[0].PatientId);
            Assert.Equal(2, autoBiLevel[0].TotalDays);
            Assert.Equal(3.5, autoBiLevel[0].AverageHoursOfUse, 3);
            Assert.Equal(50, autoBiLevel[0].PercentCompliant, 3);
            var cpap = Assert.Single(Assert.Single(offices[1].CrossPatientGroup).PatientStatistics);
            Assert.Equal(1, cpap.TotalDays);
            Assert.Equal(4, cpap.AverageHoursOfUse, 3);
            Assert.Equal(100, cpap.PercentCompliant, 3);
        }

        [Fact]
        public void BuildCrossPatientGroups_FiltersInactivePatientsAndExcludesBelowThresholds()
        {
            var user = SignInUser();
            int clinician = TestDb.AddPerson("Carl", "Clinician");
            int good = AddPatient(user, user.OfficeId, "Good", null, 300, 300);
            int low = AddPatient(user, user.OfficeId, "Low", null, 120);
            int gone = AddPatient(user, user.OfficeId, "Gone", null, 300, 300, 300);
            // good and gone share the clinician and low has none, so low can only match the
            // insurance filter below.
            TestDb.Exec("UPDATE Patient SET ClinicianID = @p0 WHERE PatientID IN (@p1, @p2)", clinician, good, gone);
            TestDb.Exec("UPDATE Patient SET Active = 0 WHERE PatientID = @p0", gone);
            // good and gone are set up two days after StartTime and low two days before it; only
            // the setup-date case at the end depends on this.
            TestDb.Exec("UPDATE Patient SET SetupDate = @p0 WHERE PatientID IN (@p1, @p2)", _day.AddDays(2), good, gone);
            TestDb.Exec("UPDATE Patient SET SetupDate = @p0 WHERE PatientID = @p1", _day.AddDays(-2), low);
            // low gets a policy of order 2 whose ProviderID reuses the clinician's id, so the
            // insurance filter matches it even though it is not the first policy.
            TestDb.Exec("INSERT INTO InsurancePolicy (PatientID, PolicyOrder, ProviderID) VALUES (@p0, 2, @p1)", low, clinician);
            // Each call builds fresh, ungrouped, name-sorted settings that include inactive
            // patients. It applies one change and flattens every office and group into patient
            // names in report order.
            Func<Action<CrossPatientReportSettings>, string[]> names = change =>
            {
                var settings = CrossSettings(user, user.OfficeId);
                settings.GroupBy = CrossPatientFilters.ReportGroup.NoGroups;
                settings.SortBy = CrossPatientFilters.SortGroup.SortByName;
                settings.IncludeDeletedPatients = 1;
                change(settings);
                return _worker.BuildCrossPatientGroups(settings).SelectMany(o => o.CrossPatientGroup)
                    .SelectMany(g => g.PatientStatistics).Select(s => s.PatientName).ToArray();
            };

            // With no filter all three patients appear, including the deactivated one.
            Assert.Equal(new[] { "Ient, Gone", "Ient, Good", "Ient, Low" }, names(s => { }));
            // Without a FilterBy the value filters by clinician, keeping good and gone; turning
            // inactive patients off then drops gone.
            Assert.Equal(new[] { "Ient, Good" }, names(s => { s.FilterValues = clinician; s.IncludeDeletedPatients = 0; }));
            Assert.Equal(new[] { "Ient, Gone", "Ient, Good" }, names(s => s.FilterValues = clinician));
            Assert.Equal(new[] { "Ient, Low" }, names(s => { s.FilterBy = CrossPatientFilters.EntityGroup.Insurance; s.FilterValues = clinician; }));
            // low averages 120 minutes = 2 hours, under the 4-hour bar, while good and gone
            // average 300 minutes = 5 hours.
            Assert.Equal(new[] { "Ient, Gone", "Ient, Good" }, names(s => { s.ExcludePatientWithHOU = 1; s.Exclude = "HoursOfUsage"; s.HoursCounterHOU = 4; }));
            // The same switch with Exclude set to PercentCompliance compares compliance instead.
            // low's only day has 120 minutes, below 240, so it is at 0% and under 50; the others
            // are at 100%.
            Assert.Equal(new[] { "Ient, Gone", "Ient, Good" }, names(s => { s.ExcludePatientWithHOU = 1; s.Exclude = "PercentCompliance"; s.HoursCounterHOU = 50; }));
            // Patients with fewer than 3 days of therapy drop out: gone has 3 days and stays, good
            // has 2 and low has 1.
            Assert.Equal(new[] { "Ient, Gone" }, names(s => { s.ExcludePatientWithDOT = 1; s.HoursCounterDOT = 3; }));
            // Applying setup dates removes low, whose setup date lies before StartTime, and keeps
            // good and gone, which were set up after it.
            Assert.Equal(new[] { "Ient, Gone", "Ient, Good" }, names(s => s.IncludePatientSetupDate = true));
        }

        [Fact]
        public void BuildCrossPatientPhonedInGroups_KeysOfficesAndComputesFiguresPerRecord()
        {
            var user = SignInUser();
            int officeB = TestDb.AddOffice(user.CompanyId, "Branch");
            int adams = TestDb.AddPatient(user.CompanyId, user.OfficeId, "Ann", "Adams");
            int brown = TestDb.AddPatient(user.CompanyId, officeB, "Bob", "Brown");
            int clark = TestDb.AddPatient(user.CompanyId, user.OfficeId, "Cy", "Clark");
            // For adams the phone-in is 10 days after therapy start, giving 60/10 = 6 compliance
            // hours, 70/10 = 7 blower hours and 8 of 10 days = 80%.
            AddPhoneIn(adams, _day.AddDays(10), _day, 60, 70, 8);
            AddPhoneIn(adams, _day.AddDays(-20), _day.AddDays(-30), 10, 10, 1); // before the range
            AddPhoneIn(brown, _day.AddDays(2), _day, 8, 8, 2);
            // clark phoned in nine hours after a therapy start on the same day. That still counts
            // as 1 day, and 3 sessions over that 1 day still report 100%, so the percent is
            // capped.
            AddPhoneIn(clark, _day.AddDays(1).AddHours(9), _day.AddDays(1), 5, 6, 3);
            var settings = CrossSettings(user, user.OfficeId, officeB);
            settings.GroupBy = CrossPatientFilters.ReportGroup.NoGroups;
            settings.SortBy = CrossPatientFilters.SortGroup.SortByName;

            // The result is keyed by office id, each office's groups by title value, and each
            // group's patients by patient id with a list of phone-in records.
            var offices = _worker.BuildCrossPatientPhonedInGroups(settings);

            Assert.Equal(new[] { user.OfficeId, officeB }, offices.Keys.OrderBy(k => k));
            // With NoGroups the one group sits under the empty-string key.
            var group = offices[user.OfficeId].CrossPatientPhonedInGroup[string.Empty];
            Assert.Equal("All Patients", group.GroupTitle);
            // brown belongs to the branch office, so it is missing here; adams comes before clark
            // under name sorting.
            Assert.Equal(new[] { adams, clark }, group.PatientStatistics.Keys);
            // Only adams's phone-in inside the range is left.
            var record = Assert.Single(group.PatientStatistics[adams]);
            Assert.Equal("Adams, Ann", record.PatientName);
            Assert.Equal(10, record.TotalDays);
            Assert.Equal(6, record.AverageComplianceHours, 3);
            Assert.Equal(7, record.AverageBlowerHours, 3);
            Assert.Equal(80, record.PercentCompliant, 3);
            // InteractionTime is the phone-in time, not the therapy start date.
            Assert.Equal(_day.AddDays(10), record.PhonedInComplianceData.InteractionTime);
            var sameDay = Assert.Single(group.PatientStatistics[clark]);
            Assert.Equal(1, sameDay.TotalDays);
            Assert.Equal(100, sameDay.PercentCompliant, 3);
            Assert.Equal("Branch", offices[officeB].OfficeName);
        }

        [Fact]
        public void GetMaskReplacementData_CountsDaysFromTheLastMask()
        {
            var user = SignInUser();
            int due = TestDb.AddPatient(user.CompanyId, user.OfficeId, "Mia", "Mask");
            int noPeriod = TestDb.AddPatient(user.CompanyId, user.OfficeId);
            int clinician = TestDb.AddPerson("Carl", "Clinician", "RT");
            // A provider row under a new id, so the policy resolves to a provider name and a plan
            // name.
            int provider = TestDb.NewId();
            TestDb.Exec("INSERT INTO InsuranceProvider (ProviderID, ProviderName, PlanName) VALUES (@p0, 'Acme Health', 'Gold')", provider);
            TestDb.Exec("INSERT INTO InsurancePolicy (PatientID, PolicyOrder, ProviderID) VALUES (@p0, 1, @p1)", due, provider);
            // Only this patient gets a replacement period in months.
            TestDb.Exec("UPDATE Patient SET MaskReplacementMonths = 3, ClinicianID = @p1 WHERE PatientID = @p0", due, clinician);
            // The older mask is superseded; the detail reports the later one.
            AddMask(due, DateTime.Today.AddDays(-100), "Old mask");
            int interaction = AddMask(due, DateTime.Today.AddDays(-10), "Nasal pillows");
            // noPeriod has a mask from today but no replacement period, and it yields no detail.
            AddMask(noPeriod, DateTime.Today, "Full face");

            var detail = Assert.Single(_worker.GetMaskReplacementData().Details);

            // 80 matches 3 months of 30 days less the 10 days since the last mask; with calendar
            // months the figure would vary with the day of the run.
            Assert.Equal(80, detail.DaysToExpire);
            Assert.Equal(DateTime.Today.AddDays(-10), detail.LastMaskPrescriptionDate);
            Assert.Equal(interaction, detail.InteractionID);
            Assert.Equal("Nasal pillows", detail.LastMaskPrescriptionMaskType);
            Assert.Equal(3, detail.MaskReplacementMonths);
            Assert.Equal("Acme Health", detail.InsuranceName);
            Assert.Equal("Gold", detail.PlanName);
            // The clinician name joins title, first name and last name.
            Assert.Equal("RT Carl Clinician", detail.ClinicianName);
            Assert.Equal("Mia", detail.FirstName);
            Assert.True(detail.Active);
        }

        [Fact]
        public void GetFullPatientDemographics_ReadsEveryPatientOfTheCompany()
        {
            var user = SignInUser();
            int patientId = TestDb.AddPatient(user.CompanyId, user.OfficeId, "Dee", "Demo");
            int sleepLab = TestDb.NewId();
            TestDb.Exec("INSERT INTO SleepLab VALUES (@p0, 'Night Lab')", sleepLab);
            // GovernmentID comes back as PatientReference; the setup date and sleep lab are read
            // back as given.
            TestDb.Exec("UPDATE Patient SET GovernmentID = 'G-1', SetupDate = @p1, SleepLabID = @p2 WHERE PatientID = @p0", patientId, _day, sleepLab);
            AddMask(patientId, _day.AddDays(2), "Nasal");
            // The humidifier prescription supplies both the current humidifier description and its
            // Rx date.
            AddEquipment(patientId, _day.AddDays(3), EquipmentType.Humidifier, "Warm", null);
            // The download supplies the current mode and the device name, and its first-session
            // time becomes LastComplianceDate.
            int download = AddDownload(patientId, "CPAP", _day.AddDays(4));

            // Takes no arguments yet returns only this patient, the one patient of the signed-in
            // user's company.
            var patient = Assert.Single(_worker.GetFullPatientDemographics());

            // FacilityPatientID carries the UUID text even though a GovernmentID is set.
            Assert.Equal("UUID-" + patientId, patient.FacilityPatientID);
            Assert.Equal("Dee", patient.FirstName);
            Assert.Equal("G-1", patient.PatientReference);
            Assert.Equal(_day, patient.SetupDate);
            Assert.Equal("Office " + user.CompanyId, patient.Office.FacilityName);
            Assert.Equal("Night Lab", patient.SleepLab);
            Assert.Equal("CPAP", patient.CurrentTherapyMode);
            Assert.Equal("Device " + download, patient.CurrentDeviceName);
            Assert.Equal("Nasal", patient.CurrentMaskDescription);
            Assert.Equal("Warm", patient.CurrentHumidifierDescription);
            Assert.Equal(_day.AddDays(3), patient.CurrentHumidifierRxDate);
            Assert.Equal(_day.AddDays(4), patient.LastComplianceDate);
        }

        [Fact]
        public void GetDispensingReportDetails_ListsTheEquipmentWithCountsAndAudits()
        {
            // Signed in with the BusinessReports role, which the spreadsheet methods require.
            var user = SignInUser("BusinessReports");
            int officeB = TestDb.AddOffice(user.CompanyId, "Branch");
            int pa = TestDb.AddPatient(user.CompanyId, user.OfficeId);
            int pb = TestDb.AddPatient(user.CompanyId, officeB);
            TestDb.Exec("UPDATE Patient SET GovernmentID = 'NHS-1' WHERE PatientID = @p0", pa);
            AddEquipment(pa, _day, EquipmentType.Mask, "Mask M", "S1");
            // The comma in this description makes the CSV writer quote the field.
            AddEquipment(pa, _day.AddDays(1), EquipmentType.Mask, "Mask, N", "S2");
            // In range but filtered out, because the type list below holds only masks.
            AddEquipment(pa, _day.AddDays(1), EquipmentType.Humidifier, "Hum", "S3");
            AddEquipment(pb, _day.AddDays(2), EquipmentType.Mask, "Mask Q", "S4");
            // Forty days after _day, outside the ten-day range.
            AddEquipment(pb, _day.AddDays(40), EquipmentType.Mask, "Later", "S5");
            var offices = new List<int> { user.OfficeId, officeB };
            var masks = new List<EquipmentType> { EquipmentType.Mask };
            string office = "Office " + user.CompanyId;

            // Both flags false gives every mask in range. The branch row comes first, then the
            // default office's two masks by dispensed date. Office Type Count is the number of
            // rows for that office and type: 2 and 1.
            var all = Lines(_worker.GetDispensingReportDetails("1.0", _day, _day.AddDays(10), offices, masks, false, false));
            // Both flags true leave only pa's newer mask. Its count is recomputed to 1, and the
            // patient column shows the GovernmentID instead of the UUID.
            var current = Lines(_worker.GetDispensingReportDetails("1.0", _day, _day.AddDays(10), offices, masks, true, true));

            Assert.Equal(new[]
            {
                "Office,Equipment Type,Patient,Description,Serial Number,Dispensed,Office Type Count",
                "Branch,Mask,UUID-" + pb + ",Mask Q,S4,2026-03-03,1",
                office + ",Mask,UUID-" + pa + ",Mask M,S1,2026-03-01,2",
                office + ",Mask,UUID-" + pa + ",\"Mask, N\",S2,2026-03-02,2"
            }, all);
            Assert.Equal(office + ",Mask,NHS-1,\"Mask, N\",S2,2026-03-02,1", Assert.Single(current.Skip(1)));
            // Each of the two calls writes one audit row.
            Assert.Equal(2, AuditRows(user));
        }

        [Fact]
        public void GetCompanyUserReportDetails_ListsTheCompanysUsersAndAudits()
        {
            var user = SignInUser("BusinessReports");
            int colleague = TestDb.AddPerson("Zoe", "Zimmer", "RN");
            // UserAccount columns are user id, company, office, username and active flag; zoe's
            // flag is 0, so the report prints No.
            TestDb.Exec("INSERT INTO UserAccount VALUES (@p0, @p1, @p2, 'zoe', 0)", colleague, user.CompanyId, user.OfficeId);
            // This account belongs to another company id and is missing from the report.
            TestDb.Exec("INSERT INTO UserAccount VALUES (@p0, @p1, @p2, 'other', 1)", TestDb.AddPerson("Oz", "Other"), TestDb.NewId(), user.OfficeId);
            string office = "Office " + user.CompanyId;

            var lines = Lines(_worker.GetCompanyUserReportDetails("1.0"));

            // A person without a title gets an empty Title field, as the signed-in user shows.
            Assert.Equal(new[]
            {
                "Username,Title,First Name,Last Name,Office,Active",
                user.Name + ",,Ursula,User," + office + ",Yes",
                "zoe,RN,Zoe,Zimmer," + office + ",No"
            }, lines);
            Assert.Equal(1, AuditRows(user));
        }

        [Fact]
        public void GetCNAMBillingReport_SumsTheUsageOfActivePatientsWithGovernmentId()
        {
            var user = SignInUser("BusinessReports");
            // billed has 300, 0 and 150 minutes. The 0-minute day does not count as used, so Days
            // Used is 2, and (300+0+150)/60 = 7.5 hours is printed with two decimals.
            int billed = AddPatient(user, user.OfficeId, "Jean", null, 300, 0, 150);
            int inactive = AddPatient(user, user.OfficeId, "Paul", null, 300);
            AddPatient(user, user.OfficeId, "Anne", null, 300);
            TestDb.Exec("UPDATE Patient SET GovernmentID = 'FR-1' WHERE PatientID IN (@p0, @p1)", billed, inactive);
            // inactive has a GovernmentID but is deactivated, and the third patient has none, so
            // only billed is listed.
            TestDb.Exec("UPDATE Patient SET Active = 0 WHERE PatientID = @p0", inactive);

            var lines = Lines(_worker.GetCNAMBillingReport(user.CompanyId));

            Assert.Equal(new[] { "Government ID,Last Name,First Name,Days Used,Hours", "FR-1,Ient,Jean,2,7.50" }, lines);
            Assert.Equal(1, AuditRows(user));
        }

        [Fact]
        public void Spreadsheets_WithoutTheRole_ThrowAndWriteNoAudit()
        {
            // Signed in without any role.
            var user = SignInUser();

            Assert.Throws<SecurityException>(() => _worker.GetDispensingReportDetails("1.0", _day, _day, new List<int> { user.OfficeId }, new List<EquipmentType> { EquipmentType.Mask }, false, false));
            Assert.Throws<SecurityException>(() => _worker.GetCompanyUserReportDetails("1.0"));
            Assert.Throws<SecurityException>(() => _worker.GetCNAMBillingReport(user.CompanyId));
            // Each call throws before an audit row is written.
            Assert.Equal(0, AuditRows(user));
        }

        /// <summary>
        /// Signs in a user of a new company (MinHoursPerDay 240 minutes) with a user account in its office.
        /// </summary>
        private static EncoreIdentity SignInUser(params string[] roles)
        {
            // The UserAccount row is active, so the company-user report lists this user with Yes.
            var user = TestDb.SignIn(Country.UnitedStates, roles);
            TestDb.Exec("INSERT INTO UserAccount VALUES (@p0, @p1, @p2, @p3, 1)", user.UserId, user.CompanyId, user.OfficeId, user.Name);
            // The company-level minimum that every compliance percent and per-day bar in these
            // tests is measured against.
            TestDb.SetSetting((int)EntityHierarchyLevel.Company, user.CompanyId, EntitySettingDefinitions.MinHoursPerDay.Id, 240);
            return user;
        }

        private static CrossPatientReportSettings CrossSettings(EncoreIdentity user, params int[] offices)
        {
            // Defaults to grouping by device mode over the 30 days from _day; tests change
            // grouping, sorting and filters on the returned object.
            return new CrossPatientReportSettings
            {
                UserName = user.Name,
                CompanyID = user.CompanyId,
                Offices = offices.ToList(),
                GroupBy = CrossPatientFilters.ReportGroup.DeviceMode,
                StartTime = _day,
                EndTime = _day.AddDays(30)
            };
        }

        /// <summary>
        /// A patient named "Ient, firstName" with a download in the mode (when given) and the
        /// minutes of use on the days from _day on.
        /// </summary>
        private static int AddPatient(EncoreIdentity user, int officeId, string firstName, string mode, params int[] minutes)
        {
            int patientId = TestDb.AddPatient(user.CompanyId, officeId, firstName);
            if (mode != null)
            {
                // The download is stamped at _day, so it lies inside every test range.
                AddDownload(patientId, mode, _day);
            }
            for (int i = 0; i < minutes.Length; i++)
            {
                AddUsage(patientId, _day.AddDays(i), minutes[i]);
            }
            return patientId;
        }

        private static void AddUsage(int patientId, DateTime day, int minutes)
        {
            // One row per patient and day, holding minutes of use.
            TestDb.Exec("INSERT INTO DailyTherapyUsage VALUES (@p0, @p1, @p2)", patientId, day, minutes);
        }

        private static int AddDownload(int patientId, string mode, DateTime time)
        {
            // Created with 0 as the creator; the interaction id also becomes the device
            // description suffix, which the demographics test reads back.
            int interaction = TestDb.AddInteraction(patientId, InteractionTypes.PatientManagement, time, 0);
            TestDb.Exec("INSERT INTO TherapyDownload (InteractionID, PatientID, DeviceDescription, FirstSessionTime, TherapyMode) VALUES (@p0, @p1, @p2, @p3, @p4)",
                interaction, patientId, "Device " + interaction, time, mode);
            return interaction;
        }

        private static void AddPhoneIn(int patientId, DateTime time, DateTime therapyStart, double therapyHours, double blowerHours, int sessions4Hours)
        {
            // The interaction time is the record's InteractionTime, and the gap from therapyStart
            // to it gives the record's day count.
            int interaction = TestDb.AddInteraction(patientId, InteractionTypes.GetInCenterComplianceData, time, 0);
            TestDb.Exec("INSERT INTO PhoneInCompliance (InteractionID, TotalTherapyHours, TotalBlowerHours, TotalSessions4Hours, TherapyStartDate) VALUES (@p0, @p1, @p2, @p3, @p4)",
                interaction, therapyHours, blowerHours, sessions4Hours, therapyStart);
        }

        private static int AddMask(int patientId, DateTime date, string description)
        {
            // The returned interaction id is what mask-replacement details report as
            // InteractionID.
            int interaction = TestDb.AddInteraction(patientId, InteractionTypes.PAPInventory, date, 0);
            TestDb.Exec("INSERT INTO MaskPrescription (PatientID, InteractionID, Description, PrescriptionDate) VALUES (@p0, @p1, @p2, @p3)", patientId, interaction, description, date);
            return interaction;
        }

        private static void AddEquipment(int patientId, DateTime time, EquipmentType type, string description, string serialNumber)
        {
            int interaction = TestDb.AddInteraction(patientId, InteractionTypes.PAPInventory, time, 0);
            // Inventory type 1 on every row; the equipment type is stored as its enum value, which
            // the dispensing type filter matches.
            TestDb.Exec("INSERT INTO EquipmentPrescription (InteractionID, InventoryTypeID, EquipmentTypeID, Description, SerialNumber) VALUES (@p0, 1, @p1, @p2, @p3)",
                interaction, (int)type, description, serialNumber);
        }

        private static string[] Lines(MemoryStream stream)
        {
            // Reads from the stream's current position, so the report streams must come back
            // rewound; RemoveEmptyEntries drops the empty piece after the final newline.
            return new StreamReader(stream).ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The audit rows of the user with the user's company and office.
        /// </summary>
        private static int AuditRows(EncoreIdentity user)
        {
            // Counts AuditLog rows directly, outside the worker, to check what the spreadsheet
            // calls logged.
            using (var connection = new MySqlConnection(EncoreDatabase.ConnectionString))
            using (var command = new MySqlCommand("SELECT COUNT(*) FROM AuditLog WHERE CompanyID = @c AND OfficeID = @o AND UserID = @u", connection))
            {
                command.Parameters.AddWithValue("@c", user.CompanyId);
                command.Parameters.AddWithValue("@o", user.OfficeId);
                command.Parameters.AddWithValue("@u", user.UserId);
                connection.Open();
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}
