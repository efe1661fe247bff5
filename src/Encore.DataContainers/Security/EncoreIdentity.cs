using System.Security.Principal;

namespace Encore.DataContainers.Security
{
    /// <summary>
    /// The signed-in user: name, company, office, person id and their countries.
    /// </summary>
    public class EncoreIdentity : IIdentity
    {
        /// <summary>
        /// The user with their company, office, person id and countries.
        /// </summary>
        public EncoreIdentity(string name, int companyId, int officeId, int userId, Country companyCountry, Country officeCountry)
        {
            Name = name;
            CompanyId = companyId;
            OfficeId = officeId;
            UserId = userId;
            CompanyCountry = companyCountry;
            OfficeCountry = officeCountry;
        }

        public string Name { get; private set; }
        public int CompanyId { get; private set; }
        public int OfficeId { get; private set; }
        public int UserId { get; private set; }
        public Country CompanyCountry { get; private set; }
        public Country OfficeCountry { get; private set; }

        public string AuthenticationType
        {
            get { return "Encore"; }
        }

        public bool IsAuthenticated
        {
            get { return true; }
        }
    }
}
