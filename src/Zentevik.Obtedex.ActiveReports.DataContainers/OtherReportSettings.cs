namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Country-dependent report sections.
    /// </summary>
    public class OtherReportSettings
    {
        /// <summary>
        /// Both start false, so these sections stay hidden unless set.
        /// </summary>
        public bool ShowInsurerInfo { get; set; }
        public bool ShowPCPInfo { get; set; }
    }
}
