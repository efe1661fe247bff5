namespace Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires
{
    /// <summary>
    /// Follow-up questionnaire, questions 1 to 12 with text answers.
    /// </summary>
    public class FollowUpQuestionnaireData : QuestionnaireInteractionData
    {
    }
}
