namespace Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires
{
    /// <summary>
    /// Epworth sleepiness scale, questions 1 to 8.
    /// </summary>
    public class ESSQuestionnaireData : QuestionnaireInteractionData
    {
    }
}
