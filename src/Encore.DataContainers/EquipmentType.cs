namespace Encore.DataContainers
{
    /// <summary>
    /// Equipment type ids of the database.
    /// </summary>
    public enum EquipmentType
    {
        PAP = 1,
        ET = 2,
        Management = 3,
        Mask = 4,
        Humidifier = 5,
        HeatedTubing = 6,
        Manual = 7
    }
}
