namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Kind of equipment on a report; the numbers are the equipment type ids of the database.
    /// </summary>
    public enum EquipmentType
    {
        Mask = 4,
        Humidifier = 5,
        HeatedTubing = 6,
        Manual = 7,
        EquipmentOrderType = 8
    }
}
