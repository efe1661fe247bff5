namespace Encore.ReportsManagement.BC
{
    using Encore.BL.Facades;
    using Encore.DAL.SQLServer;
    using Encore.DataContainers;
    using Encore.DI;
    using Encore.ReportsManagement.SqlDA;
    using Encore.Utilities.DataContainers;
    using Zentevik.Obtedex.ActiveReports.DataContainers;
    using Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EquipmentType = Encore.DataContainers.EquipmentType;

    /// <summary>
    /// This class has functionalities for accessing data from the Database.
    /// </summary>
    /// <class>RetrieveInteractionReportDataBC</class>
    /// <project>Encore.ReportsManagement.BC</project>
    /// <namespace>Encore.ReportsManagement.BC</namespace>
    /// <assembly>Encore.ReportsManagement</assembly>
    /// <reference>ENCORE_HLD</reference>
    internal class RetrieveInteractionReportDataBC
    {
        /// <summary>
        /// This method is used to retrieve the data for patient deactivation status
        /// Document Number -Encore_HLD_Reports - Clause 8.8.5
        /// </summary>
        /// <param name="interactionId">InteractionId</param>
        /// <returns>The Patient Data for an Patient Deactivation Interaction</returns>
        internal PatientDeactivationData GetPatientDeactivationData(int interactionId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");
            return reportsDA.GetPatientDeactivationData(interactionId);
        }

        /// <summary>
        /// This method is used to retrieve the data for patient activation status
        /// Document Number -Encore_HLD_Reports - Clause 8.8.9
        /// </summary>
        /// <param name="interactionId">InteractionId</param>
        /// <returns>The Patient Data for an Patient Activation Interaction</returns>
        internal PatientActivationData GetPatientActivationData(int interactionId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");
            return reportsDA.GetPatientActivationData(interactionId);
        }

        /// <summary>
        /// This method is used to retrieve the data for caregiver name
        /// </summary>
        /// <param name="personId">Person Id</param>
        /// <returns>caregiver name</returns>
        internal PersonNameDC GetPersonName(int personId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");
            return reportsDA.GetPersonName(personId);
        }

        /// <summary>
        /// This method Gets the Patient Interactions
        /// </summary>
        /// <param name="patientId">Patient ID</param>
        /// <returns>returns the list of Interaction ID</returns>
        internal List<System.Tuple<int, int>> GetPatientInteractions(int patientId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetPatientInteractions(patientId);
        }

        /// <summary>
        /// This method is used to retrieve the data for PhonedIn Compliance
        /// Document Number -Encore_HLD_Reports - Clause 8.1.11
        /// </summary>
        /// <param name="interactionID">Interaction ID</param>
        /// <returns>returns PhonedInComplianceData</returns>
        internal PhonedInComplianceData GetPhonedInComplianceDataByInteractionID(int interactionID)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetPhonedInComplianceDataByInteractionID(interactionID);
        }

        /// <summary>
        /// This method is used to retrieve the data for Equipment Interaction
        /// Document Number -Encore_HLD_Reports - Clause 8.1.18
        /// </summary>
        /// <param name="patientId">Patient ID</param>
        /// <param name="interactionId">Interaction ID</param>
        /// <param name="equipmentType">Equipment Type</param>
        /// <returns>returns EquipmentInteraction</returns>
        internal EquipmentInteraction GetEquipmentByInteraction(int patientId, int interactionId, EquipmentType equipmentType)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetEquipmentByInteraction(patientId, interactionId, equipmentType);
        }

        /// <summary>
        /// This method is used to retrieve the data for patient demographics
        /// </summary>
        /// <param name="patientId">Patient ID</param>
        /// <returns>returns the patient data</returns>
        internal Patient GetPatientData(int patientId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetPatientData(patientId);
        }

        /// <summary>
        /// This method is used to retrieve the data for VIC Compliance
        /// Document Number -Encore_HLD_Reports - Clause 8.1.12
        /// </summary>
        /// <param name="interactionID">Interaction ID</param>
        /// <returns>ComplianceVIC data for the Interaction</returns>
        internal ComplianceVICData GetComplianceVICDataByInteraction(int interactionID)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetComplianceVICDataByInteraction(interactionID);
        }

        /// <summary>
        /// This method is used to retrieve the data for VIC 90 Compliance
        /// Document Number -Encore_HLD_Reports - Clause 8.1.13
        /// </summary>
        /// <param name="interactionID">Interaction ID</param>
        /// <returns>ComplianceVIC90 data</returns>
        internal ComplianceVIC90Data GetComplianceVIC90DataByInteractionID(int interactionID)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetComplianceVIC90DataByInteractionID(interactionID);
        }

        /// <summary>
        /// This method is used to retrieve the data for VIC 90 Compliance Current And Previous
        /// </summary>
        /// <param name="patientID">Patient ID</param>
        /// <param name="interactionID">Interaction ID</param>
        /// <returns>ComplianceVIC90 data list</returns>
        internal IList<ComplianceVIC90Data> GetComplianceVIC90DataCurrentAndPreviousByInteractionID(int patientID, int interactionID)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetComplianceVIC90DataCurrentAndPreviousByInteractionID(patientID, interactionID);
        }

        /// <summary>
        /// Returns the ESS questionnaire data exactly as read, with no scores computed here, unlike
        /// the FOSQ variants below.
        /// </summary>
        internal ESSQuestionnaireData GetESSQuestionnaires(int interactionID)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");
            return reportsDA.GetESSQuestionnaires(interactionID);
        }

        /// <summary>
        /// Scores are filled in on the returned object before it goes back, so callers always
        /// receive a scored FOSQ questionnaire.
        /// </summary>
        internal FOSQQuestionnaireData GetFOSQuestionnaires(int interactionID)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            var data = reportsDA.GetFOSQuestionnaires(interactionID);
            // Scores are written onto the same data object, so this call must come after the read
            // and before the return.
            CalculateFOSQScores(data);
            return data;
        }

        /// <summary>
        /// The short form reuses the same scoring routine, so its question numbers must map into
        /// the same five category names.
        /// </summary>
        internal ShortFOSQQuestionnaireData GetShortFOSQuestionnaires(int interactionID)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            var data = reportsDA.GetShortFOSQuestionnaires(interactionID);
            CalculateFOSQScores(data);
            return data;
        }

        internal FollowUpQuestionnaireData GetFollowUpQuestionnaires(int interactionID)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetFollowUpQuestionnaires(interactionID);
        }

        internal CustomQuestionnaireInteractionData GetCustomQuestionaire(int interactionID)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetCustomQuestionaire(interactionID);
        }

        internal CustomQuestionnaireInteractionData GetBlankCustomQuestionaire(int questionnaireId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetBlankCustomQuestionaire(questionnaireId);
        }

        /// <summary>
        /// Builds the performance check data and decodes each raw code into a parsed entry keyed by
        /// its code number.
        /// </summary>
        internal PerformanceCheckData GetPerformanceCheckInteractionData(int interactionId, int patientId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            var performanceCheckData = reportsDA.GetDevicePerformanceCheckByInteractionID(interactionId);

            // Each raw code is decoded and stored under its code number, so two raw codes sharing
            // a number make Add throw.
            foreach (var performanceCheckCodeRaw in performanceCheckData.RawPerformanceCodes)
            {
                // The version is worked out from the whole raw code list, not the current item, so
                // every code is parsed with the same version.
                var performanceCheckVersion = Zentevik.Obtedex.TherapyParsing.Main.DataEncodeDecode.GetPerformanceCheckVersion(performanceCheckData.RawPerformanceCodes);
                var performanceCheckBase = PerformanceCheckFacade.ParsePerformanceCheckRaw(
                    performanceCheckCodeRaw,
                    performanceCheckVersion);

                performanceCheckData.PerformanceCheckCodes.Add(performanceCheckCodeRaw.CodeNumber, performanceCheckBase);
            }

            // Pressure unit is looked up per patient, so the patientId must match the patient of
            // the interaction.
            performanceCheckData.UnitOfPressure = CoreReportUtilities.GetPatientUnitOfPressure(patientId);

            return performanceCheckData;
        }

        /// <summary>
        /// Gets the Patient Contact Information.
        /// </summary>
        /// <param name="patientId">Patient ID</param>
        /// <param name="interactionId">Interaction ID</param>
        /// <returns>Patient Contact Interaction</returns>
        internal PatientContactInteraction GetPatientContacts(int patientId, int interactionId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetPatientContacts(patientId, interactionId);
        }

        /// <summary>
        /// Returns the patient's mask replacement interval in months as stored.
        /// </summary>
        internal int GetMaskReplacementMonths(int patientId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetMaskReplacementMonths(patientId);
        }

        /// <summary>
        /// Calculates the FOSQ scores.
        /// </summary>
        /// <param name="fosqData">The FOSQ questions and answers.</param>
        private void CalculateFOSQScores(BaseFOSQInteractionData fosqData)
        {
            int numCategories = 0;
            double totalValue = 0;

            var answeredQuestions = 0;
            var actualScore = 0.0;

            // Indexing Categories by name throws if any of the five category keys is missing from
            // the data.
            foreach (var question in fosqData.Questions.Where(n => fosqData.Categories["Activity"].Contains(n.QuestionNumber)))
            {
                actualScore += question.Answer;
                if (question.Answer > 0)
                {
                    answeredQuestions++;
                }
            }

            // A category with no answer above zero keeps a score of zero and is left out of the
            // category count used for the total.
            if (answeredQuestions > 0)
            {
                // Formatting with "N" and parsing back rounds to two decimals using the current
                // culture, for example 7 over 3 gives 2.33.
                actualScore = Convert.ToDouble((actualScore / answeredQuestions).ToString("N"));
                totalValue = actualScore;
                numCategories++;
            }

            // Each category score is stored whether or not it was answered; an unanswered category
            // is stored as zero.
            fosqData.ActivityLevel = actualScore;

            answeredQuestions = 0;
            actualScore = 0;

            foreach (var question in fosqData.Questions.Where(n => fosqData.Categories["Vigilance"].Contains(n.QuestionNumber)))
            {
                actualScore += question.Answer;
                if (question.Answer > 0)
                {
                    answeredQuestions++;
                }
            }

            if (answeredQuestions > 0)
            {
                actualScore = Convert.ToDouble((actualScore / answeredQuestions).ToString("N"));
                totalValue += actualScore;
                numCategories++;
            }

            fosqData.Vigilance = actualScore;

            answeredQuestions = 0;
            actualScore = 0;

            foreach (var question in fosqData.Questions.Where(n => fosqData.Categories["Intimacy"].Contains(n.QuestionNumber)))
            {
                actualScore += question.Answer;
                if (question.Answer > 0)
                {
                    answeredQuestions++;
                }
            }

            if (answeredQuestions > 0)
            {
                actualScore = Convert.ToDouble((actualScore / answeredQuestions).ToString("N"));
                totalValue += actualScore;
                numCategories++;
            }

            fosqData.Intimacy = actualScore;

            answeredQuestions = 0;
            actualScore = 0;

            foreach (var question in fosqData.Questions.Where(n => fosqData.Categories["Productivity"].Contains(n.QuestionNumber)))
            {
                actualScore += question.Answer;
                if (question.Answer > 0)
                {
                    answeredQuestions++;
                }
            }

            if (answeredQuestions > 0)
            {
                actualScore = Convert.ToDouble((actualScore / answeredQuestions).ToString("N"));
                totalValue += actualScore;
                numCategories++;
            }

            fosqData.GeneralProductivity = actualScore;

            answeredQuestions = 0;
            actualScore = 0;

            foreach (var question in fosqData.Questions.Where(n => fosqData.Categories["SocialOutcome"].Contains(n.QuestionNumber)))
            {
                actualScore += question.Answer;
                if (question.Answer > 0)
                {
                    answeredQuestions++;
                }
            }

            if (answeredQuestions > 0)
            {
                actualScore = Convert.ToDouble((actualScore / answeredQuestions).ToString("N"));
                totalValue += actualScore;
                numCategories++;
            }

            fosqData.SocialOutcome = actualScore;

            // With no answered categories the total is zero, which also avoids dividing by zero.
            if (numCategories == 0)
            {
                totalValue = 0.0;
            }
            else if (numCategories < 5)
            {
                // Missing categories are filled in with the mean of the answered ones. For
                // example, three categories averaging 3.0 give a total of 15.0.
                totalValue = (totalValue / numCategories) * 5.0;
            }

            // The total is rounded to two decimals the same way as each category score.
            fosqData.Score = Convert.ToDouble(totalValue.ToString("N"));
        }
    }
}
