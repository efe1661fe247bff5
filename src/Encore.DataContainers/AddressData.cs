/*
 * Holds a postal address as text fields, with the country both as a value and as a name; offices
 * carry one.
 */
namespace Encore.DataContainers
{
    /// <summary>
    /// A postal address.
    /// </summary>
    public class AddressData
    {
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string CountryName { get; set; }
    }
}
