namespace Encore.DataContainers.People
{
    /// <summary>
    /// A person: name, address and contact methods.
    /// </summary>
    public class Person
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public AddressData Address { get; set; }
        public ContactMethodsData ContactMethods { get; set; }
    }
}
