using System;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Base of every interaction printout: when it happened and who created it.
    /// </summary>
    public abstract class InteractionData
    {
        public DateTime InteractionTime { get; set; }
        public string CreatedByFirstName { get; set; }
        public string CreatedByLastName { get; set; }
        public string CreatedByTitle { get; set; }
    }
}
