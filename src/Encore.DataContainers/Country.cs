namespace Encore.DataContainers
{
    /// <summary>
    /// Countries by their database id; 0 means none set.
    /// </summary>
    public enum Country
    {
        UnitedStates = 1,
        Japan = 2
    }
}
