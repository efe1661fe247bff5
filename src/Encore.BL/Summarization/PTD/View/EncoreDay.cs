using System;

namespace Encore.BL.Summarization.PTD.View
{
    /// <summary>
    /// A therapy day.
    /// </summary>
    public class EncoreDay
    {
        public EncoreDay(DateTime date)
        {
            Date = date.Date;
        }

        public DateTime Date { get; private set; }
    }
}
