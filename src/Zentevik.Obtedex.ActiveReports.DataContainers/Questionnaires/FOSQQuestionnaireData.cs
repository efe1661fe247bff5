/*
 * Fixes the 30-question FOSQ category map returned by Categories.
 */
using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires
{
    /// <summary>
    /// Functional outcomes of sleep questionnaire, questions 1 to 30.
    /// </summary>
    public class FOSQQuestionnaireData : BaseFOSQInteractionData
    {
        /// <summary>
        /// Numbers 1 to 30 each appear exactly once: 9 in Activity, 7 in Vigilance, 4 in Intimacy,
        /// 8 in Productivity and 2 in SocialOutcome.
        /// </summary>
        private static readonly Dictionary<string, List<int>> _categories = new Dictionary<string, List<int>>
        {
            { "Activity", new List<int> { 2, 7, 9, 10, 11, 14, 22, 30, 29 } },
            { "Vigilance", new List<int> { 3, 4, 5, 6, 8, 12, 17 } },
            { "Intimacy", new List<int> { 25, 26, 27, 28 } },
            { "Productivity", new List<int> { 1, 13, 15, 16, 18, 19, 20, 21 } },
            { "SocialOutcome", new List<int> { 23, 24 } },
        };

        public override Dictionary<string, List<int>> Categories
        {
            // The one static dictionary is returned, so a change made through any instance shows
            // in all of them.
            get { return _categories; }
        }
    }
}
