/*
 * Holds a patient's demographics as flat fields handed in with therapy data. They cover identity,
 * contact details, time zone and start-of-day hour, the current mask, the clinician, the primary
 * care and sleep physicians, and the facility with its logo. Nested people and places are
 * flattened into prefixed fields, such as SleepDoctor* and Facility*.
 */
using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// Flat patient demographics as handed in with therapy data.
    /// </summary>
    public class PatientDemographics
    {
        /// <summary>
        /// An unset identifier reads as Guid.Empty.
        /// </summary>
        public Guid PatientGUID { get; set; }
        public string FacilityPatientID { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public DateTime? BirthDate { get; set; }
        public DateTime? SetupDate { get; set; }
        /// <summary>
        /// Gender and MaritalStatus number their members from 1, so an unset value of either reads
        /// as 0, which matches no member.
        /// </summary>
        public Gender Gender { get; set; }
        public MaritalStatusType MaritalStatus { get; set; }
        public ContactMethodTypes PreferredContactMethod { get; set; }
        /// <summary>
        /// Here the first address line is named Address, not Address1 as in the report rows.
        /// </summary>
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string HomePhone { get; set; }
        public string AlternatePhone { get; set; }
        public string Email { get; set; }
        public double TimeZoneOffset { get; set; }
        public int StartOfDayHour { get; set; }
        public int LsValue { get; set; }
        /// <summary>
        /// Typed as object, so a consumer must cast it to whatever image form the filler stored;
        /// the same applies to FacilityLogo.
        /// </summary>
        public object PatientPhoto { get; set; }
        public string CurrentMaskDescription { get; set; }
        public string ClinicianFirstName { get; set; }
        public string ClinicianLastName { get; set; }
        public string ClinicianTitle { get; set; }
        public string PcpFirstName { get; set; }
        public string PcpLastName { get; set; }
        public string PcpTitle { get; set; }
        public string PcpPhone { get; set; }
        public string SleepLab { get; set; }
        public string SleepDoctorFirstName { get; set; }
        public string SleepDoctorLastName { get; set; }
        public string SleepDoctorTitle { get; set; }
        public string SleepDoctorGroupPractice { get; set; }
        public string SleepDoctorAddress1 { get; set; }
        public string SleepDoctorAddress2 { get; set; }
        public string SleepDoctorCity { get; set; }
        public string SleepDoctorState { get; set; }
        public string SleepDoctorPostal { get; set; }
        public string SleepDoctorCountry { get; set; }
        public string SleepDoctorEmail { get; set; }
        public string SleepDoctorFax { get; set; }
        public string SleepDoctorPhone { get; set; }
        public string FacilityName { get; set; }
        public object FacilityLogo { get; set; }
        public string FacilityAddress { get; set; }
        public string FacilityAddress2 { get; set; }
        public string FacilityCity { get; set; }
        public string FacilityState { get; set; }
        public string FacilityPostalCode { get; set; }
    }
}
