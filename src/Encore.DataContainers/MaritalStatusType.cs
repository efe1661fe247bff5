namespace Encore.DataContainers
{
    /// <summary>
    /// Marital status id of the database.
    /// </summary>
    public enum MaritalStatusType
    {
        Single = 1,
        Married = 2,
        Divorced = 3,
        Widowed = 4
    }
}
