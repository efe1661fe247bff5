using Encore.Utilities.DataContainers;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Physician as shown on a report; address and contact methods start empty.
    /// </summary>
    public class Physician
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public AddressDC Address { get; set; } = new AddressDC();
        public ContactMethodsData ContactMethods { get; set; } = new ContactMethodsData();
        public string GroupPractice { get; set; }
        public string HospitalAffiliation { get; set; }
        public string PhysicianSpecialityDesc { get; set; }
        public string UniquePhysicianId { get; set; }
    }
}
