/*
 * Links a patient to up to two insurance policies, a primary care physician, a sleep physician, a
 * primary clinician and a sleep lab. Each link is null until set. Contact preferences, marital
 * status and gender are held as values.
 */
using Encore.DataContainers.Insurance;

namespace Encore.DataContainers.People
{
    /// <summary>
    /// A patient with the people and plans linked to them.
    /// </summary>
    public class Patient
    {
        public InsurancePolicy FirstPolicy { get; set; }
        public InsurancePolicy SecondPolicy { get; set; }
        public Physician Pcp { get; set; }
        public Physician SleepDoc { get; set; }
        public Clinician PrimaryClinician { get; set; }
        public NamedEntity SleepLab { get; set; }
        public string BestTimeToContact { get; set; }
        /// <summary>
        /// Both enums start at 1, so unset values read as 0.
        /// </summary>
        public MaritalStatusType MaritalStatus { get; set; }
        public ContactMethodTypes PreferredContactMethod { get; set; }
        public Gender Gender { get; set; }
    }
}
