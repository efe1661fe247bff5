/*
 * Holds the three name parts that Utility.FormatFullName joins in Title, FirstName, LastName
 * order.
 */
namespace Encore.Utilities.DataContainers
{
    /// <summary>
    /// A person's name.
    /// </summary>
    public class PersonNameDC
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
    }
}
