/*
 * These xUnit tests check the therapy report worker from ReportsManagementFactory against a live
 * database seeded through TestDb. Every test signs in a new user before calling the worker, either
 * directly or through NewPatient, so its company, office and patient ids are fresh. Each test then
 * writes rows and entity settings, calls the worker, and checks the template ids, templates or
 * settings it returns. Patients from NewPatient are at -5 h, and AddDownload stores UTC times, so
 * many expected values are the stored times moved five hours back or cut to whole days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Encore.BL.Summarization.PTD.View;
using Encore.DataContainers;
using Encore.DataContainers.Entity;
using Encore.DataContainers.Security;
using Encore.ReportsManagement.Contract.Factories;
using Encore.ReportsManagement.Contract.Interfaces;
using Zentevik.Obtedex.ActiveReports.DataContainers;
using Zentevik.Obtedex.TherapyDataContainers;
using Zentevik.Obtedex.TherapyDataContainers.Base;
using Zentevik.Obtedex.TherapyDataContainers.DataParsing.Common;
using Zentevik.Obtedex.TherapyDataContainers.PTD;
using Xunit;
using UnitOfPressure = Encore.DataContainers.UnitOfPressure;

namespace Encore.ReportsManagement.Tests
{
    /// <summary>
    /// Therapy report templates and settings, each read end to end through the public worker.
    /// </summary>
    public class TherapyReportTests
    {
        /// <summary>
        /// This is the anchor day, and most test dates are offsets from it.
        /// </summary>
        private static readonly DateTime _march1 = new DateTime(2026, 3, 1);

        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own worker from
        /// the factory.
        /// </summary>
        private readonly IRetrieveTherapyReportData _worker = ReportsManagementFactory.GetObject<IRetrieveTherapyReportData>();

        /// <summary>
        /// A patient (time zone -5 h) of a newly signed-in user's office.
        /// </summary>
        private static int NewPatient(Country country = Country.UnitedStates)
        {
            var user = TestDb.SignIn(country);
            int patientId = TestDb.AddPatient(user.CompanyId, user.OfficeId, "Ada", "Lovelace");
            // AddPatient takes no time zone, so the offset is set afterwards. A 15:00 UTC time is
            // then expected back as 10:00.
            TestDb.Exec("UPDATE Patient SET TimeZone = -5 WHERE PatientID = @p0", patientId);
            return patientId;
        }

        /// <summary>
        /// An interaction of the patient with its therapy download of the device model; times in UTC.
        /// </summary>
        private static int AddDownload(int patientId, string model, DateTime firstSession, DateTime lastSession)
        {
            // The interaction is stamped with the last session time and creator 0.
            int interaction = TestDb.AddInteraction(patientId, InteractionTypes.PatientManagement, lastSession, 0);
            // Serial and firmware are fixed literals. The waveform test checks "FW-1", and the
            // description is the model plus " device".
            TestDb.Exec("INSERT INTO TherapyDownload (InteractionID, PatientID, DeviceModel, DeviceDescription, SerialNumber, FirmwareVersion, FirstSessionTime, LastSessionTime) VALUES (@p0, @p1, @p2, @p3, 'SN-1', 'FW-1', @p4, @p5)",
                interaction, patientId, model, model + " device", firstSession, lastSession);
            return interaction;
        }

        private static SortedList<DateTime, DataModeSourceSpan> Spans(TherapyModes mode, DeviceDataSource source)
        {
            // The first span is always CPAP on the anchor day. Only the span a day later takes the
            // given mode and source, so the vent test varies just that span.
            return new SortedList<DateTime, DataModeSourceSpan>
            {
                { _march1, new DataModeSourceSpan { TherapyMode = TherapyModes.CPAP } },
                { _march1.AddDays(1), new DataModeSourceSpan { TherapyMode = mode, DeviceDataSource = source } }
            };
        }

        [Fact]
        public void GetReportTemplateByID_ReadsTheTemplateWithItsComponentsInOrder()
        {
            int id = TestDb.NewId();
            // The template belongs to the user signed in here, who is looked up by name.
            TestDb.Exec("INSERT INTO ReportTemplate (TemplateID, TemplateName, RawTemplateName, UserName) VALUES (@p0, 'UserDetail name', 'UserDetail', @p1)", id, TestDb.SignIn().Name);
            const string component = "INSERT INTO ReportTemplateComponent (TemplateID, Component, DateSupported, ComponentOrder, SectionType, Type) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)";
            // The Usage component (order 2) is inserted before Header (order 1). The expected
            // order Header, Usage therefore shows that the worker sorts by ComponentOrder and not
            // by insertion order.
            TestDb.Exec(component, id, "Usage", true, 2, "Body", "Chart");
            TestDb.Exec(component, id, "Header", false, 1, "Top", "Text");

            var template = _worker.GetReportTemplateByID(id);

            Assert.Equal("UserDetail name", template.TemplateName);
            Assert.Equal(new[] { "Header", "Usage" }, template.ReportComponents.Select(c => c.Component));
            var usage = template.ReportComponents[1];
            // Index 1 is Usage once the components are ordered.
            Assert.Equal((true, 2, "Body", "Chart"), (usage.DateSupported, usage.Order, usage.SectionType, usage.Type));
        }

        [Fact]
        public void GetTemplateIDNumber_HistogramSettingPicksTheTemplate()
        {
            int withHistogram = NewPatient();
            int without = NewPatient();
            // Only the first patient gets the histogram setting, at patient level. The second
            // patient has no such row and acts as the control.
            TestDb.SetSetting((int)EntityHierarchyLevel.Patient, withHistogram, EntitySettingDefinitions.EnableHistogramTable.Id, 1);

            // With the histogram setting, Detail gives 4 and TrendPlus gives 6. Without it, Detail
            // gives 2 and Trend gives 3.
            Assert.Equal((4, 6), (_worker.GetTemplateIDNumber(withHistogram, TherapyDataReportType.Detail), _worker.GetTemplateIDNumber(withHistogram, TherapyDataReportType.TrendPlus)));
            Assert.Equal((2, 3), (_worker.GetTemplateIDNumber(without, TherapyDataReportType.Detail), _worker.GetTemplateIDNumber(without, TherapyDataReportType.Trend)));
            // Template 2 is not inserted by this test, so the database must already hold it under
            // the name "Detailed Report".
            Assert.Equal("Detailed Report", _worker.GetReportTemplateByID(_worker.GetTemplateIDNumber(without, TherapyDataReportType.Detail)).TemplateName);
        }

        [Fact]
        public void GetTemplateIDNumber_UnknownReportTypeGivesTheNoReportTemplate()
        {
            int patientId = NewPatient();

            // The cast value 99 is treated here as an unknown report type, and template 1 is
            // expected.
            Assert.Equal(1, _worker.GetTemplateIDNumber(patientId, (TherapyDataReportType)99));
        }

        [Fact]
        public void HandleVentTemplates_VentilatorDataSwitchesToTheSystemVentTemplates()
        {
            TestDb.SignIn();

            // BiLevelST data turns template 2 into 7, and a C20AVAPSSysLog source turns 3 into 8
            // even in CPAP mode. Plain CPAP with source 0 leaves 2 unchanged.
            Assert.Equal(7, _worker.HandleVentTemplates(2, Spans(TherapyModes.BiLevelST, 0)));
            Assert.Equal(8, _worker.HandleVentTemplates(3, Spans(TherapyModes.CPAP, DeviceDataSource.C20AVAPSSysLog)));
            Assert.Equal(2, _worker.HandleVentTemplates(2, Spans(TherapyModes.CPAP, 0)));
        }

        [Fact]
        public void GetTherapyReportSettings_ByPatientAndDates_ReadsThePatientsData()
        {
            int patientId = NewPatient(Country.Japan);
            TestDb.SetSetting((int)EntityHierarchyLevel.Patient, patientId, EntitySettingDefinitions.MinHoursPerDay.Id, 5);
            TestDb.Exec("UPDATE Patient SET StuckInAutoTrial = 1 WHERE PatientID = @p0", patientId);
            TestDb.Exec("INSERT INTO MaskPrescription (PatientID, Description, PrescriptionDate) VALUES (@p0, 'Mask A', '2026-01-01'), (@p0, 'Mask B', '2026-02-01')", patientId);
            TestDb.Exec("INSERT INTO InactiveDay VALUES (@p0, '2026-03-03')", patientId);
            // This is UTC 15:00 four days after the anchor, so each compliance end date below is
            // expected five hours earlier, at 10:00.
            DateTime on = _march1.AddDays(4).AddHours(15);
            TestDb.Exec("INSERT INTO PhoneInCompliance (InteractionID, TherapyStartDate) VALUES (@p0, '2026-02-01 15:00')", TestDb.AddInteraction(patientId, InteractionTypes.GetInCenterComplianceData, on, 0));
            TestDb.Exec("INSERT INTO ComplianceVIC (InteractionID, StartDateFromDevice) VALUES (@p0, '2026-01-10 12:00')", TestDb.AddInteraction(patientId, InteractionTypes.GetComplianceVicData, on, 0));
            TestDb.Exec("INSERT INTO ComplianceVIC90 (InteractionID, StartDate, EndDate) VALUES (@p0, '2025-12-01 05:00', '2026-02-28 05:00')", TestDb.AddInteraction(patientId, InteractionTypes.GetVIC90ComplianceData, on, 0));
            // The device window runs from 2026-03-01 17:00 to 2026-03-08 17:00 UTC.
            AddDownload(patientId, "M-in", new DateTime(2026, 3, 2, 3, 0, 0), new DateTime(2026, 3, 6, 11, 0, 0));
            // M-out starts exactly at the window end as a boundary case, and M-in is the model
            // expected.
            AddDownload(patientId, "M-out", new DateTime(2026, 3, 8, 17, 0, 0), new DateTime(2026, 3, 9, 10, 0, 0));

            var settings = _worker.GetTherapyReportSettings(patientId, _march1, _march1.AddDays(6));

            // Mask B has the later prescription date, and the 5 comes from the MinHoursPerDay
            // setting.
            Assert.Equal(("Ada", "Mask B", 5), (settings.Patient.FirstName, settings.Patient.CurrentMaskDescription, settings.MinimumComplianceHours));
            Assert.True(settings.IsPatientStuckInAutoTrial && settings.IsOfficeInternational);
            // With default arguments, the inactive day shows up among the excluded days.
            Assert.Equal(new[] { new DateTime(2026, 3, 3) }, settings.ExcludedDays);
            Assert.Equal(settings.InactiveDays, settings.View.ExcludedDays);
            // Times move to the patient's -5 h.
            Assert.Equal(new[] { (new DateTime(2026, 2, 1, 10, 0, 0), on.AddHours(-5)), (new DateTime(2026, 1, 10, 7, 0, 0), on.AddHours(-5)), (new DateTime(2025, 12, 1), new DateTime(2026, 2, 28)) },
                settings.PatientEnteredCompliance.Select(c => (c.StartDate, c.EndDate)));
            Assert.Equal("M-in", settings.DeviceData.DeviceModel);
            Assert.Equal((_march1, _march1.AddDays(6)), (settings.View.DataStartDate, settings.View.DataEndDate));
            // Without explicit arguments, MaxDisplayDays is 7 and pseudo sessions are combined.
            Assert.Equal((_march1, _march1.AddDays(6), 7, true), (settings.SelectionStart, settings.SelectionEnd, settings.MaxDisplayDays, settings.shouldCombinePsuedoSessions));
        }

        [Fact]
        public void GetTherapyReportSettings_InactiveDaysIncludedOrExcluded()
        {
            int patientId = NewPatient();
            TestDb.Exec("INSERT INTO InactiveDay VALUES (@p0, '2026-03-03')", patientId);
            var inactive = new[] { new DateTime(2026, 3, 3) };

            // The fourth argument chooses whether inactive days are included, and both calls pass
            // 7 as the last argument.
            var included = _worker.GetTherapyReportSettings(patientId, _march1, _march1.AddDays(6), true, false, 7);
            var excluded = _worker.GetTherapyReportSettings(patientId, _march1, _march1.AddDays(6), false, false, 7);

            // When inactive days are included, InactiveDays is expected to hold only
            // DateTime.MinValue, yet ExcludedDays still lists the inactive day.
            Assert.Equal(new[] { DateTime.MinValue }, included.InactiveDays);
            Assert.Equal(inactive, included.ExcludedDays);
            Assert.Equal(inactive, excluded.InactiveDays);
            Assert.Equal(inactive, excluded.ExcludedDays);
            Assert.Equal(inactive, excluded.View.ExcludedDays);
        }

        [Fact]
        public void DatesOutside1900To2099AreClamped()
        {
            int patientId = NewPatient();
            var patient = new Patient { PatientTimeZoneOffset = -5, StartOfDayHour = 12 };

            // Both the settings call and the waveform calls are expected to clamp their dates into
            // the range 1900-01-01 to 2099-12-31.
            var settings = _worker.GetTherapyReportSettings(patientId, new DateTime(1800, 1, 1), new DateTime(2200, 1, 1));
            var early = _worker.GetWaveformReportData(patientId, patient, new DateTime(1850, 6, 1));
            var late = _worker.GetWaveformReportData(patientId, patient, new DateTime(2150, 6, 1));

            Assert.Equal((new DateTime(1900, 1, 1), new DateTime(2099, 12, 31)), (settings.SelectionStart, settings.SelectionEnd));
            Assert.Equal(new DateTime(1900, 1, 1), early.SelectionStartDate);
            Assert.Equal(new DateTime(2099, 12, 31), late.SelectionEndDate);
        }

        [Fact]
        public void GetTherapyReportSettings_ByInteraction_UsesThatDownload()
        {
            int patientId = NewPatient();
            // At -5 h the sessions run from 17:00 on the first day to 01:00 two days later, which
            // gives the data days 1 and 3 asserted below.
            int interaction = AddDownload(patientId, "M-int", new DateTime(2026, 4, 1, 22, 0, 0), new DateTime(2026, 4, 3, 6, 0, 0));

            // The version string, interaction id, blower-time flag and 14 come back as
            // SoftwareVersion, ReportComplianceByBlowertime and MaxDisplayDays.
            var settings = _worker.GetTherapyReportSettings("2.1", interaction, null, true, 14);

            Assert.Equal("Ada", settings.Patient.FirstName);
            Assert.Equal("M-int", settings.DeviceData.DeviceModel);
            Assert.Equal((new DateTime(2026, 4, 1), new DateTime(2026, 4, 3)), (settings.View.DataStartDate, settings.View.DataEndDate));
            Assert.Equal(("2.1", true, 14), (settings.SoftwareVersion, settings.ReportComplianceByBlowertime, settings.MaxDisplayDays));
        }

        [Fact]
        public void GetTherapyReportSettings_FromCallersData_MapsWhatItIsGiven()
        {
            TestDb.SignIn();
            var ptd = new PatientTherapyDeviceData();
            var view = new PatientSummarizedTherapyDataView { Day = new EncoreDay(_march1) };
            var demographics = new PatientDemographics { FirstName = "Rita", TimeZoneOffset = 2 };
            var device = new DeviceData { Model = "X1" };

            var settings = _worker.GetTherapyReportSettings("3.0", ptd, view, demographics, device, 6, UnitOfPressure.hPa, (LeakDisplayed)1, Country.Japan, 10);
            // The same data is used with a US country and an explicit two-day selection, to
            // compare with the Japan call without one.
            var selected = _worker.GetTherapyReportSettings("3.0", ptd, view, demographics, device, 6, UnitOfPressure.hPa, (LeakDisplayed)1, Country.UnitedStates, _march1, _march1.AddDays(2), 10);

            // Assert.Same checks that the caller's objects are kept by reference, not copied.
            Assert.Same(ptd, settings.PTD);
            Assert.Same(view, settings.View);
            // The integer offset 2 comes back as the double 2.0.
            Assert.Equal(("Rita", 2.0, "X1"), (settings.Patient.FirstName, settings.Patient.PatientTimeZoneOffset, settings.DeviceData.DeviceModel));
            Assert.Equal((6, UnitOfPressure.hPa, (LeakDisplayed)1, 10), (settings.MinimumComplianceHours, settings.UnitOfPressure, settings.LeakDisplayed, settings.MaxDisplayDays));
            Assert.True(settings.IsOfficeInternational);
            Assert.False(selected.IsOfficeInternational);
            Assert.Equal((_march1, _march1.AddDays(2)), (selected.SelectionStart, selected.SelectionEnd));
        }

        [Fact]
        public void GetTherapyReportSettings_FromReportParameters_SuppliedOrMissing()
        {
            TestDb.SignIn();
            var view = new PatientSummarizedTherapyDataView { Day = new EncoreDay(_march1) };
            // MinimumComplianceHours is 3.5, and the expected 3 shows that the fraction is
            // dropped.
            var supplied = new TherapyDataReportParameters { MaxDetailDays = 10, MinimumComplianceHours = 3.5f, ReportComplianceByBlowerTime = true };

            var withParameters = _worker.GetTherapyReportSettings("3.0", new PatientTherapyDeviceData(), view, new DeviceData(), _march1, _march1, supplied);
            var withoutParameters = _worker.GetTherapyReportSettings("3.0", new PatientTherapyDeviceData(), view, new DeviceData(), _march1, _march1, new TherapyDataReportParameters());

            Assert.Equal((10, 3, true), (withParameters.MaxDisplayDays, withParameters.MinimumComplianceHours, withParameters.ReportComplianceByBlowertime));
            // Empty parameters fall back to 7 display days, 0 hours and no blower-time compliance.
            Assert.Equal((7, 0, false), (withoutParameters.MaxDisplayDays, withoutParameters.MinimumComplianceHours, withoutParameters.ReportComplianceByBlowertime));
        }

        [Fact]
        public void GetTherapyReportSettings_FromReferralData_GroupsSessionsIntoDays()
        {
            var user = TestDb.SignIn();
            // Both settings are stored at manufacturer level under the signed-in company id, not
            // per patient.
            TestDb.SetSetting((int)EntityHierarchyLevel.Manufacturer, user.CompanyId, EntitySettingDefinitions.PatientStartOfDayHour.Id, 6);
            TestDb.SetSetting((int)EntityHierarchyLevel.Manufacturer, user.CompanyId, EntitySettingDefinitions.MinHoursPerDay.Id, 5);
            var referral = new ReferralPatient { FirstName = "Rob", DeviceModelNumber = "R9", SleepDoctorFirstName = "Sam", SleepDoctorLastName = "Sleep" };
            // UTC sessions; at -2 h they start 2026-05-01 21:00 (day May 1) and 2026-05-03 05:30 (before 06:00, so day May 2).
            byte[] data = Encoding.UTF8.GetBytes("2026-05-01 23:00:00,2026-05-02 05:00:00\n\n2026-05-03 07:30:00,2026-05-03 09:00:00\n");

            // 77 and -2 are passed, and -2 comes back below as the patient's time zone offset.
            var settings = _worker.GetTherapyReportSettings("4.0", 77, data, referral, -2);

            Assert.Equal((new DateTime(2026, 5, 1), new DateTime(2026, 5, 2)), (settings.SelectionStart, settings.SelectionEnd));
            Assert.Equal(("Rob", -2.0, 6), (settings.Patient.FirstName, settings.Patient.PatientTimeZoneOffset, settings.Patient.StartOfDayHour));
            Assert.Equal(("Sam", "Sleep"), (settings.Patient.PrimaryCarePhysician.FirstName, settings.Patient.PrimaryCarePhysician.LastName));
            Assert.Equal("R9", settings.DeviceData.DeviceModel);
            // The 5 comes from the manufacturer-level setting, and 7 is the default display
            // length.
            Assert.Equal((5, 7), (settings.MinimumComplianceHours, settings.MaxDisplayDays));
        }

        [Fact]
        public void GetWaveformReportData_ReadsTheDeviceOfTheSelectedDay()
        {
            int patientId = NewPatient();
            // Stored value 2 is expected to come back as "mmHg".
            TestDb.SetSetting((int)EntityHierarchyLevel.Patient, patientId, EntitySettingDefinitions.UnitOfPressure.Id, 2);
            // At -5 h with a 12:00 day start, W1 runs from 13:00 to 21:00 local on the selected
            // day. W2 starts at 15:00 local the next day, so W1 is the expected device.
            AddDownload(patientId, "W1", new DateTime(2026, 3, 4, 18, 0, 0), new DateTime(2026, 3, 5, 2, 0, 0));
            AddDownload(patientId, "W2", new DateTime(2026, 3, 5, 20, 0, 0), new DateTime(2026, 3, 6, 2, 0, 0));
            // Only the patient object carries the auto-trial flag and the day start used by these
            // calls.
            var patient = new Patient { PatientTimeZoneOffset = -5, StartOfDayHour = 12, IsPatientStuckInAutoIQTrial = true };
            var handedIn = new PatientSummarizedTherapyDataView();

            var built = _worker.GetWaveformReportData(patientId, patient, _march1.AddDays(3));
            var given = _worker.GetWaveformReportData(patientId, patient, _march1.AddDays(3), handedIn);

            foreach (var settings in new[] { built, given })
            {
                Assert.Equal(("W1", "FW-1"), (settings.DeviceData.DeviceModel, settings.DeviceData.DeviceFirmwareVersion));
                // The selection ends one millisecond before the next midnight.
                Assert.Equal((_march1.AddDays(3), _march1.AddDays(4).AddMilliseconds(-1)), (settings.SelectionStartDate, settings.SelectionEndDate));
                Assert.Equal(("mmHg", true, false), (settings.UnitOfPressure, settings.IsPatientStuckInAutoTrial, settings.IsOfficeInternational));
            }
            Assert.Equal(_march1.AddDays(3), built.View.DataStartDate);
            // A view handed in is kept by reference, while the built view starts at the selected
            // day.
            Assert.Same(handedIn, given.View);
        }
    }
}
