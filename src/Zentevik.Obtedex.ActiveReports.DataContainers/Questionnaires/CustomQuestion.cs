namespace Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires
{
    /// <summary>
    /// One question of a custom questionnaire, with its response.
    /// </summary>
    public class CustomQuestion
    {
        public int Number { get; set; }
        public string Text { get; set; }
        public bool Required { get; set; }
        public string Response { get; set; }
    }
}
