namespace Encore.DataContainers.People
{
    /// <summary>
    /// A clinician of the company.
    /// </summary>
    public class Clinician
    {
        public Person AssociatedPerson { get; set; }
    }
}
