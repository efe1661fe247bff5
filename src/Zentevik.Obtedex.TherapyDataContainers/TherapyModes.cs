namespace Zentevik.Obtedex.TherapyDataContainers
{
    /// <summary>
    /// Therapy modes as reported.
    /// </summary>
    public enum TherapyModes
    {
        CPAP = 1,
        AutoCPAP = 2,
        BiLevel = 3,
        AutoBiLevel = 4,
        BiLevelST = 5,
        BiLevelT = 6,
        AVAPS = 7,
        ASV = 8
    }
}
