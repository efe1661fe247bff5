namespace Encore.DataContainers
{
    /// <summary>
    /// Which leak figure reports show (setting value).
    /// </summary>
    public enum LeakDisplayed
    {
    }
}
