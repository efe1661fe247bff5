namespace Encore.DataContainers.People
{
    /// <summary>
    /// A physician (sleep doctor or primary care).
    /// </summary>
    public class Physician
    {
        public Person AssociatedPerson { get; set; }
        public NamedEntity GroupPractice { get; set; }
        public string HospitalAffiliation { get; set; }
        public string PhysicianSpecialityDesc { get; set; }
        public string UniquePhysicianId { get; set; }
    }
}
