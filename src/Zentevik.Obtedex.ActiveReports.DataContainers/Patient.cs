/*
 * Holds everything a report prints about a patient: identity, contact details, dates, clinicians,
 * office, insurance and current equipment and therapy. Reference-typed members such as
 * PatientAddress, Office, the physicians and both insurance plans are null until set, so report
 * code must check them. The nullable dates keep "unknown" apart from a real date.
 */
using System;
using Encore.Utilities.DataContainers;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Patient as shown on a report.
    /// </summary>
    public class Patient
    {
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public AddressDC PatientAddress { get; set; }
        public string FacilityPatientID { get; set; }
        public string PatientReference { get; set; }
        public string HomePhone { get; set; }
        public string WorkPhone { get; set; }
        public string AlternatePhone { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        /// <summary>
        /// Null when no birth date is on file.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public DateTime? SetupDate { get; set; }
        public string Gender { get; set; }
        public string MaritalStatus { get; set; }
        public string ContactPreference { get; set; }
        public string BestContactTime { get; set; }
        /// <summary>
        /// Hours as a double, matching the offsetHours parameter of Utility.ToLocalTime and
        /// ToUTCTime.
        /// </summary>
        public double PatientTimeZoneOffset { get; set; }
        /// <summary>
        /// An hour number as a plain int, with no range check.
        /// </summary>
        public int StartOfDayHour { get; set; }
        public bool UseNHSNumber { get; set; }
        public int LsValue { get; set; }
        public bool Active { get; set; }
        public bool IsPatientStuckInAutoIQTrial { get; set; }
        /// <summary>
        /// Typed as object, like Office.FacilityLogo, so no image format is enforced here.
        /// </summary>
        public object PatientPhoto { get; set; }
        public Physician SleepDoctor { get; set; }
        public Physician PrimaryCarePhysician { get; set; }
        public Physician ReferringPhysician { get; set; }
        public string ClinicianFirstName { get; set; }
        public string ClinicianLastName { get; set; }
        public string ClinicianTitle { get; set; }
        public string SleepLab { get; set; }
        public Office Office { get; set; }
        /// <summary>
        /// SecondaryInsurance below can be null while this plan is set.
        /// </summary>
        public InsurancePlan PrimaryInsurance { get; set; }
        public InsurancePlan SecondaryInsurance { get; set; }
        public string CurrentMaskDescription { get; set; }
        public DateTime? CurrentMaskRxDate { get; set; }
        public string CurrentHumidifierDescription { get; set; }
        public DateTime? CurrentHumidifierRxDate { get; set; }
        /// <summary>
        /// Plain text, unlike the TherapyModes value on HL7OrderData.
        /// </summary>
        public string CurrentTherapyMode { get; set; }
        public string CurrentDeviceName { get; set; }
        public DateTime? TherapyStartDate { get; set; }
        public DateTime? LastComplianceDate { get; set; }
        public string LastComplianceType { get; set; }
    }
}
