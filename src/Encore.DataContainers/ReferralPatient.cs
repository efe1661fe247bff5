/*
 * Holds one referred patient whose device data arrives as a file. It has the patient's identity
 * and contact details, the sleep doctor and lab names, and the device's model, description, serial
 * number and firmware version, all as text.
 */
using System;

namespace Encore.DataContainers
{
    /// <summary>
    /// A referred patient whose device data arrives as a file.
    /// </summary>
    public class ReferralPatient
    {
        public Guid GUID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Null when no birth date is known.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string HomePhone { get; set; }
        public string Email { get; set; }
        public string SleepDoctorFirstName { get; set; }
        public string SleepDoctorLastName { get; set; }
        public string SleepLabName { get; set; }
        public string DeviceModelNumber { get; set; }
        public string DeviceDescription { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string DeviceFirmwareVersion { get; set; }
    }
}
