namespace Zentevik.Obtedex.TherapyDataContainers
{
    /// <summary>
    /// Therapy modes as a device (or an HL7 order) numbers them.
    /// </summary>
    public enum UnitModes
    {
        CPAP = 0,
        AutoCPAP = 1,
        BiLevel = 2,
        AutoBiLevel = 3,
        BiLevelST = 4,
        BiLevelT = 5,
        AVAPS = 6,
        ASV = 7
    }
}
