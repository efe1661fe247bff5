namespace Encore.DataContainers.Insurance
{
    /// <summary>
    /// A patient's policy on a plan.
    /// </summary>
    public class InsurancePolicy
    {
        public InsurancePlan InsurancePlan { get; set; }
        public string GroupId { get; set; }
        public string HolderName { get; set; }
        public string PolicyId { get; set; }
        public string RelationshipToHolder { get; set; }
    }
}
