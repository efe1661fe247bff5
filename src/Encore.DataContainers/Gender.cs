namespace Encore.DataContainers
{
    /// <summary>
    /// Gender id of the database.
    /// </summary>
    public enum Gender
    {
        Male = 1,
        Female = 2
    }
}
