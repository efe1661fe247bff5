/*
 * Holds the rows of the mask replacement report; Details stays null until it is set.
 */
using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Mask replacement report.
    /// </summary>
    public class MaskReplacementData
    {
        public List<MaskReplacementDetailsData> Details { get; set; }
    }
}
