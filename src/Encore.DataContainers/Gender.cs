namespace Encore.DataContainers
{
    /// <summary>
    /// Gender id of the database.
    /// </summary>
    public enum Gender
    {
    }
}
