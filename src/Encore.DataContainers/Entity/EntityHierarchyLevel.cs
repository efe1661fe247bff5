namespace Encore.DataContainers.Entity
{
    /// <summary>
    /// Level a setting value is stored at; the numbers are stored in the database.
    /// </summary>
    public enum EntityHierarchyLevel
    {
        Manufacturer = 1,
        Company = 2,
        Office = 3,
        User = 4,
        Patient = 5
    }
}
