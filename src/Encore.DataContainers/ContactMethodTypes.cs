namespace Encore.DataContainers
{
    /// <summary>
    /// Kinds of contact; the names match the report's ContactMethodType.
    /// </summary>
    public enum ContactMethodTypes
    {
        House,
        Work,
        Mobile,
        Fax,
        Email,
        Direct,
        AlternatePhone
    }
}
