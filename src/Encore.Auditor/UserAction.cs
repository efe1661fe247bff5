namespace Encore.Auditor
{
    /// <summary>
    /// Audited user actions; the numbers are stored in the database.
    /// </summary>
    public enum UserAction
    {
        Dispensing = 1
    }
}
