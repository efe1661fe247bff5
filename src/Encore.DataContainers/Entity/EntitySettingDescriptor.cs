namespace Encore.DataContainers.Entity
{
    /// <summary>
    /// Groups a setting definition belongs to.
    /// </summary>
    public enum EntitySettingDescriptor
    {
        DefaultGroup,
        PatientGroup,
        EnforceValues
    }
}
