/*
 * Fixes the 10-question short FOSQ category map returned by Categories.
 */
using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires
{
    /// <summary>
    /// Short functional outcomes of sleep questionnaire, questions 1 to 10.
    /// </summary>
    public class ShortFOSQQuestionnaireData : BaseFOSQInteractionData
    {
        /// <summary>
        /// Numbers 1 to 10 each appear exactly once: 3 in Activity, 3 in Vigilance, 1 in Intimacy,
        /// 2 in Productivity and 1 in SocialOutcome.
        /// </summary>
        private static readonly Dictionary<string, List<int>> _categories = new Dictionary<string, List<int>>
        {
            { "Activity", new List<int> { 5, 6, 8 } },
            { "Vigilance", new List<int> { 3, 4, 9 } },
            { "Intimacy", new List<int> { 10 } },
            { "Productivity", new List<int> { 1, 2 } },
            { "SocialOutcome", new List<int> { 7 } },
        };

        public override Dictionary<string, List<int>> Categories
        {
            // This is a shared static instance, so changes made through one object show in every
            // other.
            get { return _categories; }
        }
    }
}
