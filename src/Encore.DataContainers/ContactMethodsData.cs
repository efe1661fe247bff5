using System.Collections.Generic;

namespace Encore.DataContainers
{
    /// <summary>
    /// The ways to contact a person.
    /// </summary>
    public class ContactMethodsData : List<ContactMethodData>
    {
    }
}
