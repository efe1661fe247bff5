namespace Encore.DataContainers.BusinessUnits
{
    /// <summary>
    /// An office of a company.
    /// </summary>
    public class Office
    {
        public string Name { get; set; }
        public AddressData Address { get; set; }
    }
}
