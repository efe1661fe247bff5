namespace Encore.DataContainers.Inventory
{
    /// <summary>
    /// An item of equipment.
    /// </summary>
    public class Equipment
    {
        public EquipmentType EquipmentType { get; set; }
        public string Description { get; set; }
    }
}
