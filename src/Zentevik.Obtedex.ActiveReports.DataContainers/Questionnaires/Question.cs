namespace Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires
{
    /// <summary>
    /// One numbered answer of a questionnaire.
    /// </summary>
    public class Question
    {
        public int QuestionNumber { get; set; }
        public int Answer { get; set; }
        public string TextAnswer { get; set; }
    }
}
