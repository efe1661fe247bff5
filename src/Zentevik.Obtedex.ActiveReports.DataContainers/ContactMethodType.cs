namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Kinds of contact shown on a report. EMail is the same kind as Email.
    /// </summary>
    public enum ContactMethodType
    {
        House,
        Work,
        Mobile,
        Fax,
        Email,
        EMail = Email,
        Direct,
        AlternatePhone
    }
}
