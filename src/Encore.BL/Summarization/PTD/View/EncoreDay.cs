using System;

namespace Encore.BL.Summarization.PTD.View
{
    /// <summary>
    /// A therapy day.
    /// </summary>
    public class EncoreDay
    {
        /// <summary>
        /// The therapy day of the date, its time of day dropped.
        /// </summary>
        public EncoreDay(DateTime date)
        {
            Date = date.Date;
        }

        public DateTime Date { get; private set; }
    }
}
