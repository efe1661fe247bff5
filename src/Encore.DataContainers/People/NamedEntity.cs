namespace Encore.DataContainers.People
{
    /// <summary>
    /// An organisation known by its name (group practice, sleep lab).
    /// </summary>
    public class NamedEntity
    {
        public string Name { get; set; }
    }
}
