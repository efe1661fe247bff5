using Encore.Utilities.DataContainers;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Insurance plan as shown on a report.
    /// </summary>
    public class InsurancePlan
    {
        /// <summary>
        /// A plan with nothing set.
        /// </summary>
        public InsurancePlan()
        {
        }

        /// <summary>
        /// The plan of the provider with its name.
        /// </summary>
        public InsurancePlan(string providerName, string planName)
        {
            ProviderName = providerName;
            PlanName = planName;
        }

        public string ProviderName { get; set; }
        public string PlanName { get; set; }
        public AddressDC Address { get; set; }
        public ContactMethodsData ContactMethods { get; set; }
        public string ContactName { get; set; }
        public string GroupId { get; set; }
        public string HolderName { get; set; }
        public string PolicyId { get; set; }
        public string RelationshipToHolder { get; set; }
    }
}
