using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires
{
    /// <summary>
    /// A FOSQ form: its questions by category and the scores computed from them.
    /// </summary>
    public abstract class BaseFOSQInteractionData : QuestionnaireInteractionData
    {
        /// <summary>
        /// Question numbers of each of the five categories (Activity, Vigilance, Intimacy,
        /// Productivity, SocialOutcome).
        /// </summary>
        public abstract Dictionary<string, List<int>> Categories { get; }

        public double ActivityLevel { get; set; }
        public double Vigilance { get; set; }
        public double Intimacy { get; set; }
        public double GeneralProductivity { get; set; }
        public double SocialOutcome { get; set; }
        public double Score { get; set; }
    }
}
