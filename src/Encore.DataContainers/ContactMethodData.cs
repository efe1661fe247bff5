namespace Encore.DataContainers
{
    /// <summary>
    /// One way to contact a person.
    /// </summary>
    public class ContactMethodData
    {
        public ContactMethodTypes ContactMethodType { get; set; }
        public string ContactMethodValue { get; set; }
    }
}
