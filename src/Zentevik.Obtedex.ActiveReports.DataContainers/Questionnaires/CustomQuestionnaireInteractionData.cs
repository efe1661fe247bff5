/*
 * Holds a custom questionnaire's title, version and questions with their responses.
 */
using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires
{
    /// <summary>
    /// A custom questionnaire, answered or blank.
    /// </summary>
    public class CustomQuestionnaireInteractionData : InteractionData
    {
        public string QuestionnaireTitle { get; set; }
        public int QuestionnaireVersion { get; set; }
        /// <summary>
        /// Starts empty, so a questionnaire with no questions has an empty list, not null.
        /// </summary>
        public List<CustomQuestion> QuestionList { get; set; } = new List<CustomQuestion>();
    }
}
