namespace Encore.DataContainers.Inventory
{
    /// <summary>
    /// An item of equipment.
    /// </summary>
    public class Equipment
    {
        public string Description { get; set; }
    }
}
