/*
 * Holds one plan of an insurance provider: the provider's id and name, the plan and contact names,
 * and the address and contact-method objects, which stay null until set.
 */
namespace Encore.DataContainers.Insurance
{
    /// <summary>
    /// An insurance provider's plan.
    /// </summary>
    public class InsurancePlan
    {
        public int ProviderId { get; set; }
        public string ProviderName { get; set; }
        public string Name { get; set; }
        public string ContactName { get; set; }
        public AddressData Address { get; set; }
        public ContactMethodsData ContactMethods { get; set; }
    }
}
