namespace Encore.BL.DeviceDefinition.Parser
{
    /// <summary>
    /// One prescription setting as presented: its id, state, value keys and current value.
    /// </summary>
    public class DeviceDisplaySetting
    {
        public string Id { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public object Values { get; set; }
        public object CurrentValue { get; set; }
    }
}
