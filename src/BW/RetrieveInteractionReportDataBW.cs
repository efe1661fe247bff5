using System;
using System.Collections.Generic;
using System.Linq;
using Encore.ReportsManagement.Contract.Interfaces;
using Zentevik.Obtedex.ActiveReports.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers.PatientMessages;
using Encore.PatientDeviceMessage.Contract;
using Encore.DataContainers.Security;
using Encore.BL.Facades;
using System.Threading;
using System.Security.Principal;
using Encore.DAL.Interface.Prescription;
using Encore.DI;
using Encore.DataContainers.Prescription;
using System.Collections;
using Obtedex.HL7.HL7Encore.DataContainers;
using Encore.Utilities.DataContainers;
using Encore.BL.Summarization.PTD.View;
using Obtedex.HL7.HL7Encore.DAL.Interface;
using Encore.ReportsManagement.BC;
using Encore.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires;
using Encore.BL.DeviceDefinition.Parser;
using InteractionData = Zentevik.Obtedex.ActiveReports.DataContainers.InteractionData;
using Patient = Zentevik.Obtedex.ActiveReports.DataContainers.Patient;
using EquipmentType = Encore.DataContainers.EquipmentType;

namespace Encore.ReportsManagement.BW
{
    /// <summary>
    /// Class being used as a business worker for the ReportsManagement component.
    /// </summary>
    public class RetrieveInteractionReportDataBW : IRetrieveInteractionReportData
    {
        
        /// <summary>
        /// Get the print data needed for the HL7OrderData
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public HL7OrderData GetHL7OrderByOrderID(int orderId)
        {
            IHL7DataAccess hl7DAL = (IHL7DataAccess)DI.DIContext.GetObject("HL7DataAccess");
            HL7Order hl7Order = hl7DAL.GetOrder(orderId);
            HL7OrderData orderData = CoreReportUtilities.MapHL7OrderToReportDC(hl7Order);
            return orderData;
        }

        /// <summary>
        /// Get the print data needed for the HL7OrderData
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        public HL7OrderData GetHL7OrderByInteractionID(int interactionId)
        {
            IHL7DataAccess hl7DAL = (IHL7DataAccess)DI.DIContext.GetObject("HL7DataAccess");
            // The interaction ID is first resolved to its linked HL7 order ID, and then that order
            // is loaded the same way as in GetHL7OrderByOrderID.
            int orderId = hl7DAL.GetOrderInteractionFromInteraction(interactionId);
            HL7Order hl7Order = hl7DAL.GetOrder(orderId);
            HL7OrderData orderData = CoreReportUtilities.MapHL7OrderToReportDC(hl7Order);
            return orderData;
        }

        /// <summary>
        /// Get the print data needed for the PatientMessages Interaction
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        public PatientMessagesData GetPatientMessagesData(int interactionId)
        {
            //Get current identity information
            EncoreIdentity identity = SecurityFacade.CurrentIdentity;
            // The user name comes from the thread principal, while the country comes from the
            // Encore identity. Both are passed to the message lookup together with the interaction
            // ID.
            String username = Thread.CurrentPrincipal.Identity.Name;
            int country = (int)identity.CompanyCountry;

            //Get Patient Messages Data
            IRetrievePatientMessages retrievePatientMessagesBF = PatientDeviceMessageFactory.GetObject<IRetrievePatientMessages>();
            PatientMessageSet patientMessages = retrievePatientMessagesBF.GetInteractionMessages(username, country, interactionId);

            //Do not show deleted messages!
            patientMessages.Messages.RemoveAll(x => x.MessageState == MessageState.Deleted);
                        
            //Map messages to DataContainers and retrieve the other information
            PatientMessagesData patientMessagesData = CoreReportUtilities.MapPatientMessageSetToReportDC(patientMessages);
            // The time zone offset is looked up from the patient ID on the message interaction.
            // The printed time follows the patient's zone, not the server's.
            CoreReportUtilities.ApplyPatientTimeZoneOffsetToInteractionTime(patientMessages.MessageInteraction.PatientID, patientMessagesData);
            CoreReportUtilities.FillCreatedByName(patientMessagesData, patientMessages.MessageInteraction.CreatedByPersonID);

            return patientMessagesData;
        }

        /// <summary>
        /// Get the data needed for the Patient Cleared Messages Interaction
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        public PatientMessagesClearedData GetPatientMessagesClearedData(int interactionId)
        {
            //Get Patient Messages Data
            IRetrievePatientMessages retrievePatientMessagesBF = PatientDeviceMessageFactory.GetObject<IRetrievePatientMessages>();
            MessageInteraction messageInteraction = retrievePatientMessagesBF.GetPatientMessagesInteraction(interactionId);

            //Get messages interaction data
            PatientMessagesClearedData data = CoreReportUtilities.MapMessageInteractionToReportDC(messageInteraction);
            CoreReportUtilities.ApplyPatientTimeZoneOffsetToInteractionTime(messageInteraction.PatientID, data);
            CoreReportUtilities.FillCreatedByName(data, messageInteraction.CreatedByPersonID);
            return data;
        }
        /// <summary>
        /// GetEquipmentInteraction
        /// </summary>
        /// <param name="interactionId">The Interaction Id</param>
        /// <param name="patientId">The Patient Id</param>
        /// <param name="equipmentType">PAP or ET</param>
        /// <returns>The equipment interaction</returns>
        public EquipmentInteraction GetEquipmentInteraction(int interactionId, int patientId, EquipmentType equipmentType)
        {           
            RetrieveInteractionReportDataBC retrieveInteractionReportDataBC = new RetrieveInteractionReportDataBC();
            EquipmentInteraction equipmentInteraction = retrieveInteractionReportDataBC.GetEquipmentByInteraction(patientId, interactionId, equipmentType);
            
            //Needed if the mask replacement period is defined then get the mask expiration date
            equipmentInteraction.ExpirationDate = GetMaskReplacementDate(patientId, equipmentInteraction.InteractionTime);

            return equipmentInteraction;
        }        

        public PatientActivationData GetPatientActivationData(int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetPatientActivationData(interactionId);
        }

        public PatientDeactivationData GetPatientDeactivationData(int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetPatientDeactivationData(interactionId);
        }


        public PatientContactInteraction GetPatientContacts(int patientId, int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetPatientContacts(patientId, interactionId);
        }

        public PhonedInComplianceData GetPhonedInComplianceDataByInteractionID(int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetPhonedInComplianceDataByInteractionID(interactionId);
        }

        public ESSQuestionnaireData GetESSQuestionnaires(int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetESSQuestionnaires(interactionId);
        }

        public FOSQQuestionnaireData GetFOSQQuestionnaires (int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetFOSQuestionnaires(interactionId);
        }

        public ShortFOSQQuestionnaireData GetShortFOSQQuestionnaires(int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetShortFOSQuestionnaires(interactionId);
        }

        public FollowUpQuestionnaireData GetFollowUpQuestionnaires(int interactionId) 
        {
            return new RetrieveInteractionReportDataBC().GetFollowUpQuestionnaires(interactionId);  
        }

        public CustomQuestionnaireInteractionData GetCustomQuestionaire(int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetCustomQuestionaire(interactionId);
        }

        public CustomQuestionnaireInteractionData GetBlankCustomQuestionaire(int questionnaireId)
        {
            return new RetrieveInteractionReportDataBC().GetBlankCustomQuestionaire(questionnaireId);
        }

        /// <summary>
        /// Returns a DeviceRxInteraction for any Prescribe (Device Rx) Interaction
        /// that was tagged with the provided interaction ID.  This allows us to print past versions
        /// of device prescriptions (as we have stored them with the first Prescribe (Device Rx)
        /// interaction ID with which they were realized).
        /// </summary>
        /// <param name="interactionId">The interaction ID with which the Device Rx was tagged.</param>
        /// <returns>The appropriate Device Rx, or null if no Device Rx was tagged with
        /// the provided interaction ID.</returns>
        public DeviceRxInteraction GetDeviceRxInteraction(int interactionId, int patientId)
        {
            IDeviceRxDataAccess deviceRxDAL = (IDeviceRxDataAccess)DIContext.GetObject("DeviceRxDataAccess");
            // An interactionId of zero means no specific interaction was asked for, so the
            // prescription is loaded by patient instead of by the interaction it was tagged with.
            DeviceRxData deviceRx = (interactionId != 0) ? deviceRxDAL.LoadByInteractionID(interactionId) : deviceRxDAL.LoadByPatientID(patientId);

            // The pressure unit is looked up from the patient's settings, so pressure values are
            // shown in the patient's own unit.
            string unitOfPressure = CoreReportUtilities.GetPatientUnitOfPressure(patientId);
            
            // Device definition text is translated into the UI culture of the calling thread. The
            // same prescription can therefore print differently depending on who asks for it.
            Dictionary<string, string> translations = DeviceDefinitionUtilities.GetTranslations(Thread.CurrentThread.CurrentUICulture);
                        
            return CoreReportUtilities.MapDeviceRxDataToDeviceRxInteraction(deviceRx, unitOfPressure, translations);
        }



        /// <summary>
        /// Returns the report data for a patient interaction according to its type
        /// </summary>
        /// <param name="interactionId"></param>
        /// <param name="interactionTypeId"></param>
        /// <param name="patientId"></param>
        /// <returns></returns>
        private InteractionData GetInteractionByType(int interactionId, int interactionTypeId, int patientId)
        {
            // The raw type ID is cast without a range check. An ID with no matching case falls to
            // the default branch and returns null.
            InteractionTypes interactionType = (InteractionTypes)interactionTypeId;    
            InteractionData interaction = null;

            switch (interactionType)
            {
                case InteractionTypes.PrescribeDeviceRx:
                    interaction = GetDeviceRxInteraction(interactionId, patientId);
                    break;
                case InteractionTypes.PAPInventory:
                    interaction = GetEquipmentInteraction(interactionId, patientId, EquipmentType.PAP);
                    break;
                case InteractionTypes.ETInventory:
                    interaction = GetEquipmentInteraction(interactionId, patientId, EquipmentType.ET);
                    break;
                case InteractionTypes.PatientManagement:
                    // Management interactions reuse the equipment loader and differ from PAP and
                    // ET only by the EquipmentType passed in.
                    interaction = GetEquipmentInteraction(interactionId, patientId, EquipmentType.Management);
                    break;
                case InteractionTypes.PatientInformationUpdate:
                    // GetPatientContacts takes the patient ID first, unlike most loaders here,
                    // which take the interaction ID first.
                    interaction = GetPatientContacts(patientId, interactionId);
                    break;
                case InteractionTypes.GetFosqQuestionnaireResults:
                    interaction = GetFOSQQuestionnaires(interactionId);
                    break;
                case InteractionTypes.GetShortFOSQQuestionnaireResults:
                    interaction = GetShortFOSQQuestionnaires(interactionId);
                    break;
                case InteractionTypes.GetEssQuestionnaireResults:
                    interaction = GetESSQuestionnaires(interactionId);
                    break;
                case InteractionTypes.GetFollowUpQuestionnaireData:
                    interaction = GetFollowUpQuestionnaires(interactionId);
                    break;
                case InteractionTypes.GetInCenterComplianceData:
                    interaction = GetPhonedInComplianceDataByInteractionID(interactionId);
                    break;
                case InteractionTypes.GetComplianceVicData:
                    interaction = GetComplianceVicDataByInteractionID(interactionId);
                    break;
                case InteractionTypes.GetVIC90ComplianceData:
                    interaction = GetComplianceVic90DataByInteractionID(interactionId);
                    break;
                case InteractionTypes.PatientActivation:
                    interaction = GetPatientActivationData(interactionId);
                    break;
                case InteractionTypes.PatientDeactivation:
                    interaction = GetPatientDeactivationData(interactionId);
                    break;
                case InteractionTypes.ReceiveCustomQuestionnaireResponses:
                    interaction = GetCustomQuestionaire(interactionId);
                    break;
                case InteractionTypes.PerformanceCheck:
                    // Performance checks need the patient ID as well as the interaction ID.
                    interaction = GetPerformanceCheckInteractionData(interactionId, patientId);
                    break;
                case InteractionTypes.PatientMessages:
                    interaction = GetPatientMessagesData(interactionId);
                    break;
                case InteractionTypes.PatientMessagesCleared:
                    interaction = GetPatientMessagesClearedData(interactionId);
                    break;
                case InteractionTypes.OrderData:
                    interaction = GetHL7OrderByInteractionID(interactionId);
                    break;
                default:
                    break;

            }

            return interaction;
        }

        /// <summary>
        /// Returns the date that the current mask should be replaced
        /// </summary>
        private DateTime GetMaskReplacementDate(int patientId, DateTime interactionTime)
        {
            DateTime expirationDate = DateTime.MinValue;

            //Get the mask replacement period from the PatientSettings View
            RetrieveInteractionReportDataBC retrieveInteractionReportDataBC = new RetrieveInteractionReportDataBC();
            int maskReplacementMonths = retrieveInteractionReportDataBC.GetMaskReplacementMonths(patientId);
            // Zero or a negative period means no replacement period is set, so ExpirationDate
            // stays DateTime.MinValue instead of being computed from the interaction time.
            if (maskReplacementMonths > 0)
            {
                //Multiply by 30 to get the number of days. For the 
                //interaction date
                expirationDate = interactionTime.AddDays(maskReplacementMonths * 30);
            }

            return expirationDate;
        }

        /// <summary>
        /// Get Patient History
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="useNHS"></param>
        /// <param name="patient"></param>
        /// <returns></returns>
        public PatientHistoryData GetPatientHistoryData(int patientId, bool useNHS, Patient patient)
        {
            Patient p = CoreReportUtilities.GetOtherDemographicsFields(patientId, patient);

            // The caller's NHS number choice overrides what the demographics lookup returned.
            p.UseNHSNumber = useNHS;

            //Get the minimum compliance hours per day from the PatientSettings View
            int minHoursPerDay = CoreReportUtilities.GetMinHoursPerDay(patientId);

            //At the moment, we want all the data between 01/01/1900 and 12/31/2099 (all data)
            DateTime dateMin = new DateTime(1900, 1, 1);
            DateTime dateMax = new DateTime(2099, 12, 31);

            //This is done here to avoid code repetition when creating report settings
            PatientSummarizedTherapyDataView therapyView;
            // One therapy view covering the whole fixed date range is built once here. It is
            // shared through TherapyReportSettings instead of being rebuilt for each section of
            // the report.
            PatientSummarizedTherapyDataViewing.View(
                patientId,
                new EncoreDay(dateMin),
                new EncoreDay(dateMax),
                null,
                out therapyView);

            TherapyReportSettings therapyReportSettings = new TherapyReportSettings
            {
                MinimumComplianceHours = minHoursPerDay,
                View = therapyView
            };

            //Get all the interactions that were performed on the Patient

            RetrieveInteractionReportDataBC retrieveInteractionReportDataBC = new RetrieveInteractionReportDataBC();
            var interactions = retrieveInteractionReportDataBC.GetPatientInteractions(patientId);
            // Item1 is passed on as the interaction ID, so sorting on it in descending order puts
            // the highest interaction IDs first in the history report. The order follows the IDs,
            // not any timestamp.
            interactions = interactions.OrderByDescending(item => item.Item1).ToList();
            List<InteractionData> interaction = new List<InteractionData>();

            foreach (Tuple<int, int> item in interactions)
            {
                // Item2 is the interaction type ID. Types that GetInteractionByType does not map
                // come back as null and are left out of the report below.
                InteractionData patInteraction = GetInteractionByType(item.Item1, item.Item2, patientId);
                if (patInteraction != null)
                {
                    interaction.Add(patInteraction);
                }
            }

            //Create a new Report Settings for displaying country specific information
            //on the report
            string patientCountry = p.PatientAddress.Country;
            OtherReportSettings otherReportSettings = new OtherReportSettings
            {
                //Disable for Japan - will always show empty labels without values in the Japanese version of History Report
                ShowInsurerInfo = !string.Equals(Country.Japan.ToString(), patientCountry),

                //Disable for Japan - will always show empty labels without values in the Japanese version of History Report
                ShowPCPInfo = !string.Equals(Country.Japan.ToString(), patientCountry)
            };

            PatientHistoryData data = new PatientHistoryData
            {
                Patient = p,
                TherapyReportSettings = therapyReportSettings,
                ReportDataContainers = interaction,
                OtherReportSettings = otherReportSettings,
            };

            return data;
        }        

        /// <summary>
        /// Get PerformanceCheck Interaction Data by InteractionID
        /// </summary>
        public PerformanceCheckData GetPerformanceCheckInteractionData(int interactionId, int patientId)
        {
            return new RetrieveInteractionReportDataBC().GetPerformanceCheckInteractionData(interactionId, patientId);
        }
        /// <summary>
        /// Get ComplianceVIC Data by InteractionID
        /// </summary>
        public ComplianceVICData GetComplianceVicDataByInteractionID(int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetComplianceVICDataByInteraction(interactionId);
        }
        public ComplianceVIC90Data GetComplianceVic90DataByInteractionID(int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetComplianceVIC90DataByInteractionID(interactionId);
        }
        public IList<ComplianceVIC90Data> GetComplianceVIC90DataCurrentAndPreviousByInteraction (int patientId, int interactionId)
        {
            return new RetrieveInteractionReportDataBC().GetComplianceVIC90DataCurrentAndPreviousByInteractionID(patientId, interactionId);
        }
        /// <summary>
        /// Get the person's name.
        /// </summary>
        /// <param name="personId">Person id.</param>
        /// <returns>Formatted person name.</returns>
        public PersonNameDC GetPersonName(int personId)
        {
            return new RetrieveInteractionReportDataBC().GetPersonName(personId);
        }

        /// <summary>
        /// Gets the patient data directly from patient view
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        public Patient GetPatientData(int patientId)
        {
            Patient patientData = new RetrieveInteractionReportDataBC().GetPatientData(patientId);

            // The start-of-day hour is added here because the patient view does not supply it, and
            // day-based figures depend on it.
            patientData.StartOfDayHour = CoreReportUtilities.GetPatientStartOfDayHour(patientId);

            // There is no way the regular print interaction popover window would show up for priting patient data such as releasenote or packing list
            // Therefore, the current value of UseNHSNumber from database will always be used
            patientData.UseNHSNumber = CoreReportUtilities.GetUseNHSNumber();
            
            RetrieveTherapyReportDataBC retrieveTherapyReportData = new RetrieveTherapyReportDataBC();
            // The low saturation threshold is read from the therapy report component, not from the
            // patient view.
            patientData.LsValue = retrieveTherapyReportData.GetLowSaturationThreshold(patientId);

            return patientData;
        }
    }
}
