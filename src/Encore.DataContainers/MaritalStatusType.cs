namespace Encore.DataContainers
{
    /// <summary>
    /// Marital status id of the database.
    /// </summary>
    public enum MaritalStatusType
    {
    }
}
