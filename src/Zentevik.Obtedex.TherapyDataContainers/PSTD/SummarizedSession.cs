namespace Zentevik.Obtedex.TherapyDataContainers.PSTD
{
    /// <summary>
    /// A summarized therapy session.
    /// </summary>
    public class SummarizedSession
    {
        public SessionInformation Information { get; set; }
    }
}
