/*
 * Tests the interaction-report worker against a seeded database. NewPatient signs in a new user
 * and makes a patient with a set pressure unit and time zone. Each test adds interactions with
 * their detail rows, then checks the report containers the worker builds from them. Device
 * prescriptions are seeded by AddDeviceRx as name=value settings and read back by Row as value,
 * unit and bold flag. Reported times follow the patient's time zone, and the PSTD tests pair that
 * zone with UTC prescription times. The patient-history tests build a linked patient with
 * AddDetailedPatient and pass GetPatientData's result back into GetPatientHistoryData.
 */
using System;
using System.Linq;
using Encore.DAL.Interface.Prescription;
using Encore.DataContainers;
using Encore.DataContainers.Entity;
using Encore.DI;
using Encore.ReportsManagement.Contract.Factories;
using Encore.ReportsManagement.Contract.Interfaces;
using Encore.Utilities.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers.PatientMessages;
using Zentevik.Obtedex.TherapyDataContainers;
using Zentevik.Obtedex.TherapyDataContainers.PSTD;
using Xunit;
using ContactMethodsData = Zentevik.Obtedex.ActiveReports.DataContainers.ContactMethodsData;
using ReportUnit = Zentevik.Obtedex.ActiveReports.DataContainers.UnitOfPressure;
using UnitOfPressure = Encore.DataContainers.UnitOfPressure;

namespace Encore.ReportsManagement.Tests
{
    public class CompositeInteractionReportTests
    {
        /// <summary>
        /// Static, so every test of this class shares one worker instance.
        /// </summary>
        private static readonly IRetrieveInteractionReportData _worker = ReportsManagementFactory.GetObject<IRetrieveInteractionReportData>();

        [Fact]
        public void GetDeviceRxInteraction_BuildsSettingRowsAndShowsTheDataLoader()
        {
            // hPa is the patient's pressure unit, which shows up as the CPAP row's unit.
            int patientId = NewPatient(UnitOfPressure.hPa);
            // This person creates the later Rx, and the report shows it as the data loader with an
            // empty first name instead of its own name.
            int loader = TestDb.AddPerson("Rx", "DownloadUser");
            int doctor = TestDb.AddPerson("Dora", "Doc", "Dr.");
            var time = new DateTime(2026, 2, 3, 9, 0, 0);
            // An older Rx, so the id-0 call below has to choose the later one.
            AddDeviceRx(patientId, time.AddDays(-9), doctor, doctor, "CPAP=7");
            // Settings are stored raw; the report translates HT and attaches units to CPAP and
            // RampTime.
            int rx = AddDeviceRx(patientId, time, loader, doctor, "CPAP=10", "RampTime=20", "HumidificationMode=HT", "TubeTemp=27", "HumidifierSetting=3");

            var interaction = _worker.GetDeviceRxInteraction(rx, patientId);
            // An interaction id of 0 loads the patient's latest Rx.
            var latest = _worker.GetDeviceRxInteraction(0, patientId);

            Assert.Equal(time, interaction.InteractionTime);
            Assert.Equal(("", "Prescription Central Data Loader"), (interaction.CreatedByFirstName, interaction.CreatedByLastName));
            var prescription = interaction.Prescription;
            // The Mode and ModeAttribute settings added by AddDeviceRx come back as PrimaryMode
            // and PrimaryComfort; PrescriptionCreatedBy joins the prescriber's title, first name
            // and last name.
            Assert.Equal(("Dr. Dora Doc", "Model-1", "CPAP", "Flex"), (prescription.PrescriptionCreatedBy, prescription.PrescribedDevice.DeviceModel, prescription.PrimaryMode, prescription.PrimaryComfort));
            // These strings come from the two numeric columns that AddDeviceRx writes on the
            // DeviceRx row.
            Assert.Equal(("Manual", "Active"), (prescription.PrescriptionType, prescription.RxState));
            // CPAP, the humidification mode and the tube temperature are bold; ramp time and
            // humidifier setting are not.
            Assert.Equal(("10", Unit(ReportUnit.hPa), true), Row(prescription, "CPAP"));
            Assert.Equal(("20", "min", false), Row(prescription, "RampTime"));
            Assert.Equal(("Heated Tube", null, true), Row(prescription, "HumidificationMode"));
            Assert.Equal(("27", null, true), Row(prescription, "TubeTemp"));
            Assert.Equal(("3", null, false), Row(prescription, "HumidifierSetting"));
            Assert.Equal(time, latest.InteractionTime);
            // Without translations, rows show their raw ids and values.
            var deviceRx = ((IDeviceRxDataAccess)DIContext.GetObject("DeviceRxDataAccess")).LoadByInteractionID(rx);
            var untranslated = CoreReportUtilities.MapDeviceRxDataToDeviceRxInteraction(deviceRx, "hPa", null).Prescription;
            Assert.Equal(("HT", null, true), Row(untranslated, "HumidificationMode"));
        }

        [Fact]
        public void GetPrescriptionFromPSTD_TakesTheRxInForceAtTheLatestSessionEndInUtc()
        {
            int patientId = AddPatientWithTwoPrescriptions();
            // 20:00 at UTC-5 is 01:00 UTC on the 11th, after the second prescription.
            var end = new DateTime(2026, 1, 10, 20, 0, 0);

            // The earlier session ends at 23:00 local, which is 04:00 UTC the next day; the later
            // end decides which Rx applies.
            var rx = ReportsManagementFactory.GetObject<IRetrieveTherapyReportData>().GetPrescriptionFromPSTD(Pstd(new DateTime(2026, 1, 5, 23, 0, 0), end), patientId);

            // InteractionTime is the latest session end as given in local time, not the time of
            // the Rx.
            Assert.Equal(end, rx.InteractionTime);
            // CPAP 12 comes with the cmH2O unit that AddPatientWithTwoPrescriptions sets.
            Assert.Equal(("12", Unit(ReportUnit.cmH2O), true), Row(rx.Prescription, "CPAP"));
        }

        [Fact]
        public void GetPrescriptionFromPSTD_SkipsASessionOnAnIgnoredDay()
        {
            int patientId = AddPatientWithTwoPrescriptions();
            // Marks the local day of the later session end as inactive, so that session is
            // ignored.
            TestDb.Exec("INSERT INTO InactiveDay VALUES (@p0, '2026-01-12')", patientId);

            var rx = ReportsManagementFactory.GetObject<IRetrieveTherapyReportData>().GetPrescriptionFromPSTD(Pstd(new DateTime(2026, 1, 5, 23, 0, 0), new DateTime(2026, 1, 12, 21, 0, 0)), patientId);

            // The remaining session ends at 04:00 UTC, before the second Rx takes effect, so CPAP
            // 8 is in force.
            Assert.Equal(new DateTime(2026, 1, 5, 23, 0, 0), rx.InteractionTime);
            Assert.Equal("8", Row(rx.Prescription, "CPAP").Item1);
        }

        [Fact]
        public void GetPerformanceCheckInteractionData_DecodesEachCodeByNumber()
        {
            // mmHg becomes the result's UnitOfPressure.
            int patientId = NewPatient(UnitOfPressure.mmHg);
            int tech = TestDb.AddPerson("Tess", "Tech");
            var time = new DateTime(2026, 4, 1, 8, 15, 0);
            int check = TestDb.AddInteraction(patientId, InteractionTypes.PerformanceCheck, time, tech);
            // Two code rows: number 7 in order 0 with two raw bytes and a text value, and number 3
            // in order 1 with one byte and no text.
            TestDb.Exec("INSERT INTO PerformanceCheckCode VALUES (@p0, 7, 0, @p1, 'k3Zq'), (@p0, 3, 1, @p2, NULL)", check, new byte[] { 2, 40 }, new byte[] { 5 });

            var data = _worker.GetPerformanceCheckInteractionData(check, patientId);

            Assert.Equal((time, "Tess", "Tech", Unit(ReportUnit.mmHg)), (data.InteractionTime, data.CreatedByFirstName, data.CreatedByLastName, data.UnitOfPressure));
            // The text column stays on the raw code of the order-0 row.
            Assert.Equal("k3Zq", data.RawPerformanceCodes[0].ObfuscatedStringData);
            // PerformanceCheckCodes is keyed by code number, so its keys are 3 and 7 whatever the
            // row order.
            Assert.Equal(new[] { 3, 7 }, data.PerformanceCheckCodes.Keys.Order());
            // The raw codes follow the order column: code 7's bytes, then code 3's.
            Assert.Equal(new[] { 2, 40, 5 }, data.RawPerformanceCodes.SelectMany(c => c.RawData).Select(b => (int)b));
        }

        [Fact]
        public void PatientMessages_SentAndCleared_InThePatientsTimeZone()
        {
            // Time zone +2 hours, so every reported interaction time is two hours after the stored
            // one.
            int patientId = NewPatient(UnitOfPressure.cmH2O, 2);
            int nurse = TestDb.AddPerson("Nina", "Nurse");
            var time = new DateTime(2026, 5, 2, 10, 0, 0);
            int sent = TestDb.AddInteraction(patientId, InteractionTypes.PatientMessages, time, nurse);
            int cleared = TestDb.AddInteraction(patientId, InteractionTypes.PatientMessagesCleared, time.AddDays(1), nurse);
            // The sent interaction's row sets the flag read back as ClearFactoryMessages; the
            // cleared interaction's row yields DeliveryMedium.BatchCleared.
            TestDb.Exec("INSERT INTO PatientMessageInteraction VALUES (@p0, 0, 1), (@p1, 2, 0)", sent, cleared);
            // Four messages, of which only 11 (kind 1, canned) and 12 (kind 2, custom) come back;
            // 13 has its fourth column set and 14 is of kind 3, and both are left out.
            TestDb.Exec("INSERT INTO PatientMessage VALUES (@p0, 11, 1, 0, NULL, 1, '2026-05-03', NULL, 2, 7), (@p0, 12, 2, 0, 'Drink water', 0, '2026-05-04', NULL, 0, 0), " +
                "(@p0, 13, 2, 1, 'Deleted', 0, '2026-05-05', NULL, 0, 0), (@p0, 14, 3, 0, 'Other kind', 0, '2026-05-06', NULL, 0, 0)", sent);

            var messages = _worker.GetPatientMessagesData(sent);
            var clear = _worker.GetPatientMessagesClearedData(cleared);

            // A stored 10:00 is reported as 12:00 in the +2 zone.
            Assert.Equal((time.AddHours(2), "Nina", true), (messages.InteractionTime, messages.CreatedByFirstName, messages.ClearFactoryMessages));
            Assert.Equal(2, messages.Messages.Count);
            var canned = Assert.IsType<PatientCannedMessage>(messages.Messages[0]);
            Assert.Equal((11, true, 2, new DateTime(2026, 5, 3)), (canned.MessageID, canned.PreemptiveMessage, canned.RecurrenceCount, canned.EffectiveDate));
            Assert.Equal(("Weekly", "Pending"), (canned.RecurrenceIntervalTranslationKey, messages.DeliveryStatusTranslationKey));
            Assert.Equal("Drink water", Assert.IsType<PatientCustomMessage>(messages.Messages[1]).MessageText);
            Assert.Equal((time.AddDays(1).AddHours(2), "Nurse", DeliveryMedium.BatchCleared), (clear.InteractionTime, clear.CreatedByLastName, clear.DeliveryMedium));
        }

        [Fact]
        public void HL7Order_ByOrderAndByInteraction()
        {
            int patientId = NewPatient(UnitOfPressure.cmH2O);
            var effective = new DateTime(2026, 6, 1, 12, 0, 0);
            int orderId = TestDb.NewId();
            int otherOrderId = TestDb.NewId();
            int interaction = TestDb.AddInteraction(patientId, InteractionTypes.OrderData, effective, 0);
            // The columns in order are order id, interaction id, order number, active, unit mode,
            // device type, effective time and transaction time. They are followed by a unit-mode
            // group of 5, a location and a patient class.
            string insert = "INSERT INTO HL7Order VALUES (@p0, @p1, @p2, @p3, @p4, 5, @p5, @p6, @p7, 'Ward 4', 'I')";
            // This order has no interaction and is found by its own id.
            TestDb.Exec(insert, orderId, null, "ORD-1", true, (int)UnitModes.AutoBiLevel, (int)DeviceType.AutoCPAP, effective, effective.AddHours(1));
            // Linked to the interaction; device type 999 has no name, so DeviceName comes back
            // empty.
            TestDb.Exec(insert, otherOrderId, interaction, "ORD-2", false, (int)UnitModes.CPAP, 999, effective, effective);

            var order = _worker.GetHL7OrderByOrderID(orderId);
            var linked = _worker.GetHL7OrderByInteractionID(interaction);

            // The UnitModes value maps onto TherapyModes, and the device type maps to a display
            // name.
            Assert.Equal(("ORD-1", true, TherapyModes.AutoBiLevel, "Auto CPAP"), (order.OrderNumber, order.Active, order.TherapyMode, order.DeviceName));
            Assert.Equal((effective.AddHours(1), "Ward 4", "I", 5), (order.TransactionTime, order.Location, order.PatientClass, order.UnitModeGroupID));
            Assert.Equal(("ORD-2", false, TherapyModes.CPAP, ""), (linked.OrderNumber, linked.Active, linked.TherapyMode, linked.DeviceName));
        }

        [Fact]
        public void GetPatientHistoryData_LoadsDetailsAndInteractionsHighestIdFirst()
        {
            int patientId = AddDetailedPatient("USA");
            int providerId = TestDb.NewId();
            TestDb.Exec("INSERT INTO InsuranceProvider (ProviderID, ProviderName, PlanName, City, Phone) VALUES (@p0, 'Acme Health', 'Gold', 'Austin', '555-0100')", providerId);
            // A full primary policy: provider, group id, holder, policy id and relationship.
            TestDb.Exec("INSERT INTO InsurancePolicy VALUES (@p0, 1, @p1, 'G-7', 'Hal Holder', 'P-9', 'Self')", patientId, providerId);
            // A patient-level minimum of 5, read back as MinimumComplianceHours.
            TestDb.SetSetting((int)EntityHierarchyLevel.Patient, patientId, EntitySettingDefinitions.MinHoursPerDay.Id, 5);
            var time = new DateTime(2026, 3, 1, 10, 0, 0);
            TestDb.AddInteraction(patientId, InteractionTypes.PatientActivation, time, 0);
            AddDeviceRx(patientId, time.AddDays(1), 0, 0, "CPAP=9");
            // Type 99 has no report container and is missing from the history.
            TestDb.AddInteraction(patientId, (InteractionTypes)99, time.AddDays(2), 0);
            TestDb.AddInteraction(patientId, InteractionTypes.PatientDeactivation, time.AddDays(3), 0);

            var history = _worker.GetPatientHistoryData(patientId, true, _worker.GetPatientData(patientId));

            // Highest interaction id first: deactivation, Rx, activation.
            Assert.Equal(new[] { typeof(PatientDeactivationData), typeof(DeviceRxInteraction), typeof(PatientActivationData) }, history.ReportDataContainers.Select(i => i.GetType()));
            var patient = history.Patient;
            Assert.True(patient.UseNHSNumber);
            var plan = patient.PrimaryInsurance;
            Assert.Equal(("Acme Health", "Gold", "Austin", "555-0100"), (plan.ProviderName, plan.PlanName, plan.Address.City, plan.ContactMethods.GetValue(ContactMethodType.Work)));
            Assert.Equal(("G-7", "Hal Holder", "P-9", "Self"), (plan.GroupId, plan.HolderName, plan.PolicyId, plan.RelationshipToHolder));
            var pcp = patient.PrimaryCarePhysician;
            // The practice group comes from the Physician row; the city and work phone come from
            // the PCP's Person row.
            Assert.Equal(("Practice Group", "Bath", "555-0199"), (pcp.GroupPractice, pcp.Address.City, pcp.ContactMethods.GetValue(ContactMethodType.Work)));
            Assert.Equal(("Clem", "Dream Lab", "Evenings", "Work"), (patient.ClinicianFirstName, patient.SleepLab, patient.BestContactTime, patient.ContactPreference));
            // Gender and marital status ids of 2 become Female and Married.
            Assert.Equal(("Female", "Married"), (patient.Gender, patient.MaritalStatus));
            Assert.Equal(5, history.TherapyReportSettings.MinimumComplianceHours);
            Assert.True(history.OtherReportSettings.ShowInsurerInfo && history.OtherReportSettings.ShowPCPInfo);
        }

        [Fact]
        public void GetPatientHistoryData_InsurancePlanIsNullWithoutPolicyProviderOrKnownProvider()
        {
            int patientId = AddDetailedPatient("USA");
            // The primary policy has provider 0, and the secondary has an id with no
            // InsuranceProvider row.
            TestDb.Exec("INSERT INTO InsurancePolicy (PatientID, PolicyOrder, ProviderID) VALUES (@p0, 1, 0), (@p0, 2, @p1)", patientId, TestDb.NewId());

            var withPolicies = _worker.GetPatientHistoryData(patientId, false, _worker.GetPatientData(patientId)).Patient;
            TestDb.Exec("DELETE FROM InsurancePolicy WHERE PatientID = @p0", patientId);
            var withoutPolicies = _worker.GetPatientHistoryData(patientId, false, _worker.GetPatientData(patientId)).Patient;

            // Four nulls: neither policy resolves, and after the delete there are none.
            Assert.Equal(new InsurancePlan[4], new[] { withPolicies.PrimaryInsurance, withPolicies.SecondaryInsurance, withoutPolicies.PrimaryInsurance, withoutPolicies.SecondaryInsurance });
        }

        [Fact]
        public void GetPatientHistoryData_KeepsFilledPhysicianDetailsAndHidesInsurerAndPcpForJapan()
        {
            int patientId = AddDetailedPatient("Japan");
            var given = _worker.GetPatientData(patientId);
            // The given PCP address replaces the one in the database; the PCP contact methods are
            // left as loaded.
            given.PrimaryCarePhysician.Address = new AddressDC { City = "Given City" };
            given.SleepDoctor.ContactMethods = new ContactMethodsData();
            given.SleepDoctor.ContactMethods.SetValue(ContactMethodType.Email, "given@example.org");

            var history = _worker.GetPatientHistoryData(patientId, false, given);

            var patient = history.Patient;
            // The given city stays, and the work phone is still filled from the database.
            Assert.Equal(("Given City", "555-0199"), (patient.PrimaryCarePhysician.Address.City, patient.PrimaryCarePhysician.ContactMethods.GetValue(ContactMethodType.Work)));
            // The sleep doctor's given contact methods are kept as they are: the email stays and
            // no work phone is added.
            Assert.Equal(("given@example.org", null), (patient.SleepDoctor.ContactMethods.GetValue(ContactMethodType.Email), patient.SleepDoctor.ContactMethods.GetValue(ContactMethodType.Work)));
            // For a patient in Japan the insurer and PCP sections are hidden.
            Assert.False(history.OtherReportSettings.ShowInsurerInfo);
            Assert.False(history.OtherReportSettings.ShowPCPInfo);
        }

        // A patient of a newly signed-in user, with the pressure unit and time zone given.
        private static int NewPatient(UnitOfPressure unit, double timeZone = 0)
        {
            // Each call signs in a new user, so every patient gets a fresh company and office.
            var user = TestDb.SignIn();
            int patientId = TestDb.AddPatient(user.CompanyId, user.OfficeId);
            // TimeZone is an hour offset from UTC; reported interaction times shift by it.
            TestDb.Exec("UPDATE Patient SET TimeZone = @p1 WHERE PatientID = @p0", patientId, timeZone);
            // Stored as a patient-level entity setting holding the enum's int value.
            TestDb.SetSetting((int)EntityHierarchyLevel.Patient, patientId, EntitySettingDefinitions.UnitOfPressure.Id, (int)unit);
            return patientId;
        }

        private static string Unit(ReportUnit unit)
        {
            // Uses the same enum-to-string conversion the report uses, so expected unit text
            // follows the enum.
            return Encore.Utilities.Utility.ConvertEnumToString(unit);
        }

        private static (string, string, bool) Row(Prescription prescription, string name)
        {
            // Single throws if the setting is missing or repeated, which fails the test.
            var row = prescription.DeviceSettings.Single(s => s.Name == name);
            return (row.Value, row.UnitOfMeasurement, row.IsBold);
        }

        // A Prescribe (Device Rx) interaction with its prescription; settings as "Name=Value".
        private static int AddDeviceRx(int patientId, DateTime time, int createdBy, int prescribedBy, params string[] settings)
        {
            int rx = TestDb.AddInteraction(patientId, InteractionTypes.PrescribeDeviceRx, time, createdBy);
            // The DeviceRx row holds device and model names, the prescriber, and the two numeric
            // columns behind prescription type and state.
            TestDb.Exec("INSERT INTO DeviceRx VALUES (@p0, 'Dev-1', 'Model-1', 'Mask', @p1, 2, 2)", rx, prescribedBy);
            // Every Rx also gets Mode=CPAP and ModeAttribute=Flex after the given settings.
            foreach (string setting in settings.Concat(new[] { "Mode=CPAP", "ModeAttribute=Flex" }))
            {
                // The name is the text before '=', and the value is the text after it.
                TestDb.Exec("INSERT INTO DeviceRxSetting VALUES (@p0, @p1, @p2)", rx, setting.Split('=')[0], setting.Split('=')[1]);
            }
            return rx;
        }

        // A patient at UTC-5 with CPAP 8 from 2026-01-01 and CPAP 12 from 2026-01-11 00:30 UTC.
        private static int AddPatientWithTwoPrescriptions()
        {
            int patientId = NewPatient(UnitOfPressure.cmH2O, -5);
            // The interaction times given here are UTC.
            AddDeviceRx(patientId, new DateTime(2026, 1, 1, 8, 0, 0), 0, 0, "CPAP=8");
            AddDeviceRx(patientId, new DateTime(2026, 1, 11, 0, 30, 0), 0, 0, "CPAP=12");
            return patientId;
        }

        // Summarized therapy data with one hour-long session ending at each time given.
        private static PatientSummarizedTherapyData Pstd(params DateTime[] sessionEnds)
        {
            var pstd = new PatientSummarizedTherapyData();
            foreach (DateTime end in sessionEnds)
            {
                pstd.SummarizedDays.Add(end.Date);
                // Sessions are keyed by start time, one hour before each end.
                pstd.SummarizedSessions.Add(end.AddHours(-1), new SummarizedSession { Information = new SessionInformation { StartTime = end.AddHours(-1), EndTime = end } });
            }
            return pstd;
        }

        // A patient in the country given, with a PCP (practice, Bath, work 555-0199), a sleep
        // doctor, a clinician (Clem), a sleep lab and contact details.
        private static int AddDetailedPatient(string country)
        {
            int patientId = NewPatient(UnitOfPressure.cmH2O);
            int pcp = TestDb.AddPerson("Pia", "Primary", "Dr.");
            int sleepDoctor = TestDb.AddPerson("Sid", "Sleep", "Dr.");
            int clinician = TestDb.AddPerson("Clem", "Clinician");
            int lab = TestDb.NewId();
            // The PCP's city and work phone, read back by the history tests.
            TestDb.Exec("UPDATE Person SET City = 'Bath', WorkPhone = '555-0199' WHERE PersonID = @p0", pcp);
            // The patient's Person row shares the patient id. Its country is what separates the
            // Japan case, where insurer and PCP are hidden, from USA.
            TestDb.Exec("UPDATE Person SET Country = @p1 WHERE PersonID = @p0", patientId, country);
            TestDb.Exec("INSERT INTO Physician (PhysicianID, GroupPractice) VALUES (@p0, 'Practice Group')", pcp);
            TestDb.Exec("INSERT INTO SleepLab VALUES (@p0, 'Dream Lab')", lab);
            // The contact preference is stored as the ContactMethodTypes.Work id and read back as
            // "Work".
            TestDb.Exec("UPDATE Patient SET PCPID = @p1, SleepDrID = @p2, ClinicianID = @p3, SleepLabID = @p4, BestTimeToContact = 'Evenings', PreferredContactMethodID = @p5, GenderID = 2, MaritalStatusID = 2 WHERE PatientID = @p0",
                patientId, pcp, sleepDoctor, clinician, lab, (int)ContactMethodTypes.Work);
            return patientId;
        }
    }
}
