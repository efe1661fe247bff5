using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires
{
    /// <summary>
    /// A questionnaire answered in an interaction.
    /// </summary>
    public abstract class QuestionnaireInteractionData : InteractionData
    {
        public List<Question> Questions { get; set; } = new List<Question>();
    }
}
