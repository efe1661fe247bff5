/*
 * Seeds patients, people and entity settings through TestDb, then checks what GetPatientData,
 * GetPersonName and the activation and deactivation readers return. This covers a setting stored
 * at office level that shows up on the patient, and the defaults used when no setting is stored.
 */
using System;
using Encore.DataContainers;
using Encore.DataContainers.Entity;
using Encore.ReportsManagement.Contract.Factories;
using Encore.ReportsManagement.Contract.Interfaces;
using Xunit;

namespace Encore.ReportsManagement.Tests
{
    public class PatientDataTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own worker.
        /// </summary>
        private readonly IRetrieveInteractionReportData _worker = ReportsManagementFactory.GetObject<IRetrieveInteractionReportData>();

        [Fact]
        public void GetPatientData_ReadsDemographicsAndSettings()
        {
            var user = TestDb.SignIn();
            int patientId = TestDb.AddPatient(user.CompanyId, user.OfficeId, "Ada", "Lovelace");
            int sleepDoctor = TestDb.AddPerson("Sam", "Sleep", "Dr.");
            // The patient id is used as the PersonID here, so address fields live on the Person
            // row.
            TestDb.Exec("UPDATE Person SET City = 'Leeds', Country = 'UK' WHERE PersonID = @p0", patientId);
            // LowSaturationThreshold comes back as LsValue, and SleepDrID links the person whose
            // last name appears under SleepDoctor.
            TestDb.Exec("UPDATE Patient SET SleepDrID = @p1, LowSaturationThreshold = 85 WHERE PatientID = @p0", patientId, sleepDoctor);
            // The start-of-day hour is set on the patient and the NHS number flag on the office;
            // both appear on the returned patient, so GetPatientData also reads office-level
            // settings.
            TestDb.SetSetting((int)EntityHierarchyLevel.Patient, patientId, EntitySettingDefinitions.PatientStartOfDayHour.Id, 9);
            TestDb.SetSetting((int)EntityHierarchyLevel.Office, user.OfficeId, EntitySettingDefinitions.UseNHSNumber.Id, 1);

            var patient = _worker.GetPatientData(patientId);

            Assert.Equal("Ada", patient.FirstName);
            Assert.Equal("Leeds", patient.PatientAddress.City);
            Assert.Equal("Sleep", patient.SleepDoctor.LastName);
            // The expected facility name is "Office " followed by the company id.
            Assert.Equal("Office " + user.CompanyId, patient.Office.FacilityName);
            Assert.Equal(9, patient.StartOfDayHour);
            Assert.True(patient.UseNHSNumber);
            Assert.Equal(85, patient.LsValue);
        }

        [Fact]
        public void GetPatientData_UnsetSettingsTakeTheirDefaults()
        {
            var user = TestDb.SignIn();
            int patientId = TestDb.AddPatient(user.CompanyId, user.OfficeId);

            var patient = _worker.GetPatientData(patientId);

            // With no stored settings, the start of day is 12 and the NHS number flag is false.
            Assert.Equal(12, patient.StartOfDayHour);
            Assert.False(patient.UseNHSNumber);
        }

        [Fact]
        public void GetPersonName_ReadsTheName()
        {
            TestDb.SignIn();
            int personId = TestDb.AddPerson("Grace", "Hopper", "Rear Adm.");

            var name = _worker.GetPersonName(personId);

            Assert.Equal("Grace", name.FirstName);
            Assert.Equal("Hopper", name.LastName);
            Assert.Equal("Rear Adm.", name.Title);
        }

        [Fact]
        public void ActivationAndDeactivation_ReadTheCreatorAndTime()
        {
            var user = TestDb.SignIn();
            int patientId = TestDb.AddPatient(user.CompanyId, user.OfficeId);
            int clinician = TestDb.AddPerson("Carl", "Clinician", "RT");
            var on = new DateTime(2026, 3, 1, 10, 30, 0);
            int activation = TestDb.AddInteraction(patientId, InteractionTypes.PatientActivation, on, clinician);
            // The deactivation is 40 days later, so each read can be told apart by its time.
            int deactivation = TestDb.AddInteraction(patientId, InteractionTypes.PatientDeactivation, on.AddDays(40), clinician);

            var activated = _worker.GetPatientActivationData(activation);
            var deactivated = _worker.GetPatientDeactivationData(deactivation);

            Assert.Equal("Carl", activated.CreatedByFirstName);
            Assert.Equal("Clinician", activated.CreatedByLastName);
            Assert.Equal("RT", activated.CreatedByTitle);
            Assert.Equal(on, activated.InteractionTime);
            Assert.Equal(on.AddDays(40), deactivated.InteractionTime);
        }
    }
}
