using System;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Equipment handed out in an interaction.
    /// </summary>
    public class EquipmentInteraction : InteractionData
    {
        /// <summary>
        /// Equipment of the type.
        /// </summary>
        public EquipmentInteraction(EquipmentType equipmentType)
        {
            EquipmentType = equipmentType;
        }

        public EquipmentType EquipmentType { get; set; }
        public string Description { get; set; }
        public string SerialNumber { get; set; }
        public string Comments { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}
