/*
 * Loads report data from SQL Server procedures through DBEncore and turns each result into report
 * containers, lists, tuples, scalars or raw ADO.NET sets. Most methods follow the same pattern:
 * create a command, add named parameters, read with a data reader, data table or output
 * parameters, then copy columns into a new container. Most methods rethrow any failure as
 * DataAccessException with the id in the message. Many methods call DBEncore.Disconnect in a
 * finally block. The private static helpers map columns into containers, and questionnaire columns
 * are read as Q1..Qn using the constants declared on the class.
 */
namespace Encore.ReportsManagement.SqlDA
{
   using System;
   using System.Data;
   using Encore.DataContainers;
   using Encore.DataContainers.Security;
   using Encore.Exception;
   using Encore.ReportsManagement.Contract;
   using Encore.SqlServer.Contract;
   using Encore.Utilities;
   using Encore.Utilities.DataContainers;
   using Zentevik.Obtedex.ActiveReports.DataContainers;
   using Zentevik.Obtedex.ActiveReports.DataContainers.CCBAudit;
   using Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires;
   using Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck;
   using ContactMethodsData = Zentevik.Obtedex.ActiveReports.DataContainers.ContactMethodsData;

   /// <summary>
   /// SQL Server data access object for report management.
   /// </summary>
   internal class ReportsManagementDA : DALBase, IReportsManagementDA
   {
      /// <summary>
      /// Number of ESS questions
      /// </summary>
      private const int _numberOfESSQuestions = 8;
      /// <summary>
      /// Number of FOSQ questions
      /// </summary>
      private const int _numberOfFOSQQuestions = 30;
      /// <summary>
      /// Number of short FOSQ 
      /// </summary>
      private const int _numberOfShortFOSQQuestions = 10;
      /// <summary>
      /// Number of followup questions
      /// </summary>
      private const int _numberOfFollowupQuestions = 12;

      /// <summary>
      /// Gets the cross patient data.
      /// </summary>
      /// <param name="companyId">The company identifier.</param>
      /// <param name="offices">The offices.</param>
      /// <param name="orderBy">The order by.</param>
      /// <param name="filterBy">The filter by.</param>
      /// <param name="includeInactive">Include inactive patients</param>
      /// <returns></returns>
      public DataSet GetCrossPatientData(int companyId, string offices, string orderBy, string filterBy, string includeInactive, bool includePatientSetupDate, DateTime patientSetupDateStart, DateTime patientSetupDateEnd)
      {
         DataSet results = new DataSet();
         // Inside this try, every failure is rethrown as DataAccessException carrying the company
         // id, so a caller gets either the data set GetDataSet produced or that exception.
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetCrossPatientData"))
            {
               command.AddInParameter("@Username", SqlDbType.NVarChar, Username);
               command.AddInParameter("@CompanyID", SqlDbType.SmallInt, companyId);
               command.AddInParameter("@Offices", SqlDbType.NVarChar, offices);
               command.AddInParameter("@FilterBy", SqlDbType.NVarChar, filterBy);
               command.AddInParameter("@IncludeInactive", SqlDbType.NVarChar, includeInactive);
               command.AddInParameter("@OrderBy", SqlDbType.NVarChar, orderBy);
               // The setup-date bounds are sent every time, even when includePatientSetupDate is
               // false, so callers must still pass real dates; SqlDbType.DateTime cannot hold
               // dates before 1753, so passing DateTime.MinValue would fail when the command runs.
               command.AddInParameter("@IncludePatientSetupDate", SqlDbType.Bit, includePatientSetupDate);
               command.AddInParameter("@PatientSetupDateStart", SqlDbType.DateTime, patientSetupDateStart);
               command.AddInParameter("@PatientSetupDateEnd", SqlDbType.DateTime, patientSetupDateEnd);
               results = DBEncore.GetDataSet(command);
            }
         }
         catch (Exception ex)
         {
            // The original exception is kept as the inner exception; the message names only the
            // company id, not the offices or filter text.
            throw new DataAccessException("Could not retrieve cross patient data for company " + companyId.ToString(), ex);
         }
         return results;
      }

      /// <summary>
      /// Unlike GetCrossPatientData, this method takes the user name as an argument rather than
      /// using Username, and it returns only the first table of the result.
      /// </summary>
      public DataTable GetCrossPatientPhonedInComplianceData(string userName, int companyId, string offices, string orderBy, string filterBy, string includeInactive)
      {
         DataTable results = new DataTable();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetCrossPatientPhonedInComplianceData"))
            {
               command.AddInParameter("@UserName", SqlDbType.NVarChar, userName);
               command.AddInParameter("@CompanyID", SqlDbType.SmallInt, companyId);
               command.AddInParameter("@Offices", SqlDbType.NVarChar, offices);
               command.AddInParameter("@FilterBy", SqlDbType.NVarChar, filterBy);
               command.AddInParameter("@IncludeInactive", SqlDbType.NVarChar, includeInactive);
               command.AddInParameter("@OrderBy", SqlDbType.NVarChar, orderBy);

               // The data set is disposed when this block ends, so its first table is copied out
               // as a standalone DataTable; if the procedure produces no result set, Tables[0]
               // throws, and that error is wrapped below with the company id.
               using (DataSet dataSet = DBEncore.GetDataSet(command))
               {
                  results = dataSet.Tables[0].Copy(); // return cross patient details
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve cross patient data for company " + companyId.ToString(), ex);
         }
         return results;
      }

      /// <summary>
      /// Gets the patient activation data.
      /// </summary>
      /// <param name="interactionId">The interaction id.</param>
      /// <returns></returns>
      public PatientActivationData GetPatientActivationData(int interactionId)
      {
         // If the interaction has no row, this default container is returned unchanged; only the
         // first row is read, so any further rows are ignored.
         PatientActivationData patientActivationData = new PatientActivationData();
         try
         {
            // GetPatientDeactivationData calls this same procedure; both read only the creator's
            // first name, last name and title and the interaction time.
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[rm].[GetInteractionByID]"))
            {
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               using (IDataReader dataReader = DBEncore.GetDataReader(command))
               {
                  if (dataReader.Read())
                  {
                     patientActivationData.CreatedByFirstName = Utility.GetSafeString(dataReader["CreatedByFirstName"]);
                     patientActivationData.CreatedByLastName = Utility.GetSafeString(dataReader["CreatedByLastName"]);
                     patientActivationData.CreatedByTitle = Utility.GetSafeString(dataReader["CreatedByTitle"]);
                     patientActivationData.InteractionTime = Utility.GetSafeDateTime(dataReader["InteractionTime"]);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve patient activation data for interaction " + interactionId, ex);
         }
         finally
         {
            // Disconnect is in finally, after the reader and command have been disposed, so it
            // runs whether the read succeeded or threw.
            DBEncore.Disconnect();
         }
         return patientActivationData;
      }

      /// <summary>
      /// Gets the patient deactivation data.
      /// </summary>
      /// <param name="interactionId">The interaction id.</param>
      /// <returns></returns>
      public PatientDeactivationData GetPatientDeactivationData(int interactionId)
      {
         // Built the same way as the activation data: defaults stay in place when no row comes
         // back, and only the first row is used.
         PatientDeactivationData patientDeactivationData = new PatientDeactivationData();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[rm].[GetInteractionByID]"))
            {
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               using (IDataReader dataReader = DBEncore.GetDataReader(command))
               {
                  if (dataReader.Read())
                  {
                     patientDeactivationData.CreatedByFirstName = Utility.GetSafeString(dataReader["CreatedByFirstName"]);
                     patientDeactivationData.CreatedByLastName = Utility.GetSafeString(dataReader["CreatedByLastName"]);
                     patientDeactivationData.CreatedByTitle = Utility.GetSafeString(dataReader["CreatedByTitle"]);
                     patientDeactivationData.InteractionTime = Utility.GetSafeDateTime(dataReader["InteractionTime"]);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve patient deactivation data for interaction " + interactionId, ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return patientDeactivationData;
      }

      /// <summary>
      /// Gets the name of the person.
      /// </summary>
      /// <param name="personId">The person id.</param>
      /// <returns></returns>
      public PersonNameDC GetPersonName(int personId)
      {
         // An empty PersonNameDC comes back when no row matches personId, so callers cannot tell
         // an unknown id from a person whose name fields are blank.
         PersonNameDC personNameDC = new PersonNameDC();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[rm].[GetPersonNameByPersonID]"))
            {
               command.AddInParameter("@PersonID", SqlDbType.Int, personId);
               using (IDataReader dataReader = DBEncore.GetDataReader(command))
               {
                  if (dataReader.Read())
                  {
                     personNameDC.FirstName = Utility.GetSafeString(dataReader["FirstName"]);
                     personNameDC.LastName = Utility.GetSafeString(dataReader["LastName"]);
                     personNameDC.Title = Utility.GetSafeString(dataReader["Title"]);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Error getting person name : " + personId, ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return personNameDC;
      }

      /// <summary>
      /// Gets the patient interactions.
      /// </summary>
      /// <param name="patientId">The patient id.</param>
      /// <returns></returns>
      public System.Collections.Generic.List<Tuple<int, int>> GetPatientInteractions(int patientId)
      {
         // Item1 of each tuple is the interaction id and Item2 is its interaction type id, in the
         // order the reader returns rows.
         System.Collections.Generic.List<Tuple<int, int>> interactions = new System.Collections.Generic.List<Tuple<int, int>>();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[rm].[GetInteractionsByPatientID]"))
            {
               command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
               using (IDataReader dr = DBEncore.GetDataReader(command))
               {
                  while (dr.Read())
                  {
                     int interactionId = Utility.GetSafeInt(dr["InteractionID"]);
                     int interactionTypeId = Utility.GetSafeInt(dr["InteractionTypeID"]);

                     // Rows whose id or type id is zero or negative are skipped, so the list can
                     // be shorter than the procedure's result, or empty.
                     if (interactionId > 0 && interactionTypeId > 0)
                     {
                        interactions.Add(new Tuple<int, int>(interactionId, interactionTypeId));
                     }
                  }
               }
            }
         }
         catch (Exception)
         {
            throw new DataAccessException("Error getting interactions for patient " + patientId);
         }
         finally
         {
            DBEncore.Disconnect();
         }

         return interactions;
      }

      /// <summary>
      /// Method to get phoned in compliance data
      /// </summary>
      /// <param name="interactionId"></param>
      /// <returns></returns>
      public PhonedInComplianceData GetPhonedInComplianceDataByInteractionID(int interactionId)
      {
         PhonedInComplianceData phonedInComplianceData = new PhonedInComplianceData();
         // createdBy stays 0 when no row is found, which skips the creator-name lookup further
         // down.
         int createdBy = 0;
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetPhoneInCompliance"))
            {
               command.AddInParameter("@Username", SqlDbType.NVarChar, Username);
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);

               // GetDataTable loads every row the procedure returns, but only the first row is
               // mapped; with no rows, the container keeps its defaults.
               using (DataTable dataTable = DBEncore.GetDataTable(command))
               {
                  if (dataTable.Rows.Count > 0)
                  {
                     DataRow dataRow = dataTable.Rows[0];
                     phonedInComplianceData.InteractionID = Utility.GetSafeInt(dataRow["InteractionID"]);
                     phonedInComplianceData.InteractionTime = Utility.GetSafeDateTime(dataRow["InteractionTime"]);
                     phonedInComplianceData.TotalTherapyHours = Utility.GetSafeDouble(dataRow["TotalTherapyHours"]);
                     phonedInComplianceData.TotalSessions4Hours = Utility.GetSafeInt(dataRow["TotalSessions4Hours"]);
                     if (dataRow["Checksum"] != null)
                     {
                        phonedInComplianceData.Checksum = Utility.GetSafeUint(dataRow["Checksum"]);
                     }
                     // Some column names differ from property names: HumidifierSettings fills
                     // HumidifierSetting, TherapyHours7DayAvg and TherapyHours30DayAvg fill the
                     // average properties, and Sessions4HoursIn7Days and Sessions4HoursIn30Days
                     // fill the SessionsMoreThan4Hours properties.
                     phonedInComplianceData.HumidifierSetting = Utility.GetSafeInt(dataRow["HumidifierSettings"]);
                     phonedInComplianceData.TotalBlowerHours = Utility.GetSafeDouble(dataRow["TotalBlowerHours"]);
                     phonedInComplianceData.TherapyStartDate = Utility.GetSafeDateTime(dataRow["TherapyStartDate"]);
                     phonedInComplianceData.TherapyHours7DayAverage = Utility.GetSafeDouble(dataRow["TherapyHours7DayAvg"]);
                     phonedInComplianceData.TherapyHours30DayAverage = Utility.GetSafeDouble(dataRow["TherapyHours30DayAvg"]);
                     phonedInComplianceData.SessionsMoreThan4HoursIn7Days = Utility.GetSafeInt(dataRow["Sessions4HoursIn7Days"]);
                     phonedInComplianceData.SessionsMoreThan4HoursIn30Days = Utility.GetSafeInt(dataRow["Sessions4HoursIn30Days"]);
                     createdBy = Utility.GetSafeInt(dataRow["CreatedBy"]);
                  }
               }
            }

            // The creator's name is filled after the command block has closed, and only for a
            // positive id; with no row, or an id of 0 or less, the CreatedBy fields keep their
            // defaults.
            if (createdBy > 0)
            {
               CoreReportUtilities.FillCreatedByName(phonedInComplianceData, createdBy);
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve phone in data for interaction " + interactionId, ex);
         }
         return phonedInComplianceData;
      }

      /// <summary>
      /// Gets the compliance vic data by interaction.
      /// </summary>
      /// <param name="interactionId">The interaction id.</param>
      /// <returns></returns>
      public ComplianceVICData GetComplianceVICDataByInteraction(int interactionId)
      {
         // This method neither calls Disconnect nor maps through a shared helper; only the first
         // reader row is used, and the defaults stay when there is none.
         ComplianceVICData complianceVICData = new ComplianceVICData();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetComplianceVICByInteractionID"))
            {
               // Username is typed VarChar here and in both VIC90 methods, while most other
               // methods in this class send it as NVarChar.
               command.AddInParameter("@Username", SqlDbType.VarChar, Username);
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               using (IDataReader dataReader = DBEncore.GetDataReader(command))
               {
                  if (dataReader.Read())
                  {
                     complianceVICData.DaysMoreThan4Hours = Utility.GetSafeInt(dataReader["DaysMoreThan4Hours"]);
                     complianceVICData.Checkcode = Utility.GetSafeString(dataReader["Checkcode"]);
                     complianceVICData.StartDateFromDevice = Utility.GetSafeDateTime(dataReader["StartDateFromDevice"]);
                     complianceVICData.ProvidedBy = Utility.GetSafeString(dataReader["ProvidedBy"]);
                     complianceVICData.RecordedBy = Utility.GetSafeString(dataReader["RecordedBy"]);
                     complianceVICData.InteractionTime = Utility.GetSafeDateTime(dataReader["InteractionTime"]);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve compliance VIC data for interaction " + interactionId, ex);
         }
         return complianceVICData;
      }

      /// <summary>
      /// Gets the compliance vic90 data by interaction ID.
      /// </summary>
      /// <param name="interactionId">The interaction id.</param>
      /// <returns></returns>
      public ComplianceVIC90Data GetComplianceVIC90DataByInteractionID(int interactionId)
      {
         // When the interaction has no row, this default instance is returned; otherwise it is
         // replaced by a new one from the shared row mapper.
         ComplianceVIC90Data complianceVIC90Data = new ComplianceVIC90Data();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[rm].[GetComplianceVIC90ByInteractionID]"))
            {
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               command.AddInParameter("@Username", SqlDbType.VarChar, Username);
               using (DataTable dataTable = DBEncore.GetDataTable(command))
               {
                  if (dataTable.Rows.Count > 0)
                  {
                     DataRow dataRow = dataTable.Rows[0];

                     // The mapping is shared with
                     // GetComplianceVIC90DataCurrentAndPreviousByInteractionID, so a column change
                     // only needs to be made in GetComplianceVIC90DataFromDataReader.
                     complianceVIC90Data = GetComplianceVIC90DataFromDataReader(dataRow);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve compliance VIC90 data for interaction " + interactionId, ex);
         }
         return complianceVIC90Data;
      }

      /// <summary>
      /// Gets the current compliance vic90 data by interaction id.
      /// </summary>
      /// <param name="patientId">The patient id</param>
      /// <param name="interactionId">The interaction id</param>
      /// <returns>List of current and previous VIC90 datas.</returns>
      public System.Collections.Generic.IList<ComplianceVIC90Data> GetComplianceVIC90DataCurrentAndPreviousByInteractionID(int patientId, int interactionId)
      {
         // The list starts empty and gets one entry per returned row, so an interaction with no
         // VIC90 rows yields an empty list, not null.
         System.Collections.Generic.IList<ComplianceVIC90Data> complianceVIC90 = new System.Collections.Generic.List<ComplianceVIC90Data>();

         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("rm.GetLatestVIC90Interactions"))
            {
               command.AddInParameter("@Username", SqlDbType.VarChar, Username);
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               command.AddInParameter("@patientID", SqlDbType.Int, patientId);

               using (DataTable dataTable = DBEncore.GetDataTable(command))
               {
                  // Rows are mapped in the order the procedure returns them; nothing here sorts or
                  // labels them as current or previous, so any such ordering has to come from
                  // rm.GetLatestVIC90Interactions.
                  foreach (System.Data.DataRow dr in dataTable.Rows)
                  {
                     complianceVIC90.Add(GetComplianceVIC90DataFromDataReader(dr));
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve compliance VIC90 data for interaction " + interactionId, ex);
         }
         return complianceVIC90;
      }

      /// <summary>
      /// Gets the ESS questionnaires.
      /// </summary>
      /// <param name="interactionId">The interaction id.</param>
      /// <returns></returns>
      public ESSQuestionnaireData GetESSQuestionnaires(int interactionId)
      {
         // When no row is returned, the container keeps an empty Questions list and default
         // interaction and creator fields.
         ESSQuestionnaireData essQuestionnaireData = new ESSQuestionnaireData();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("rm.GetESSQuestionnaires"))
            {
               command.AddInParameter("@Username", SqlDbType.NVarChar, Username);
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               using (IDataReader dataReader = DBEncore.GetDataReader(command))
               {
                  if (dataReader.Read())
                  {
                     // With _numberOfESSQuestions at 8, the helper reads columns Q1 through Q8 and
                     // adds eight questions numbered 1 to 8.
                     FillGenericQuestionnaireFromDataReader(dataReader, essQuestionnaireData, _numberOfESSQuestions);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve ESS questionnaire for interaction " + interactionId, ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return essQuestionnaireData;
      }

      /// <summary>
      /// Gets the FOSQ questionnaires.
      /// </summary>
      /// <param name="interactionId">The interaction id.</param>
      /// <returns></returns>
      public FOSQQuestionnaireData GetFOSQuestionnaires(int interactionId)
      {
         // This follows the same pattern as the ESS method, but with the FOSQ procedure and
         // _numberOfFOSQQuestions.
         FOSQQuestionnaireData fosqQuestionnaireData = new FOSQQuestionnaireData();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("rm.GetFOSQuestionnaires"))
            {
               command.AddInParameter("@Username", SqlDbType.NVarChar, Username);
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               using (IDataReader dataReader = DBEncore.GetDataReader(command))
               {
                  if (dataReader.Read())
                  {
                     // With 30 FOSQ questions, the helper reads Q1 through Q30; if the result set
                     // lacks any of them, the reader indexer throws and the failure is wrapped
                     // below.
                     FillGenericQuestionnaireFromDataReader(dataReader, fosqQuestionnaireData, _numberOfFOSQQuestions);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve FOSQ questionnaire for interaction " + interactionId, ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return fosqQuestionnaireData;
      }

      /// <summary>
      /// Gets the short FOSQ questionnaires.
      /// </summary>
      /// <param name="interactionId">The interaction id.</param>
      /// <returns></returns>
      public ShortFOSQQuestionnaireData GetShortFOSQuestionnaires(int interactionId)
      {
         ShortFOSQQuestionnaireData shortFOSQQuestionnaireData = new ShortFOSQQuestionnaireData();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("rm.GetShortFOSQuestionnaires"))
            {
               command.AddInParameter("@Username", SqlDbType.NVarChar, Username);
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               using (IDataReader dataReader = DBEncore.GetDataReader(command))
               {
                  if (dataReader.Read())
                  {
                     // The short form reads only Q1 through Q10 (_numberOfShortFOSQQuestions), and
                     // its columns come from a separate procedure.
                     FillGenericQuestionnaireFromDataReader(dataReader, shortFOSQQuestionnaireData, _numberOfShortFOSQQuestions);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve short FOSQ questionnaire for interaction " + interactionId, ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return shortFOSQQuestionnaireData;
      }

      /// <summary>
      /// Method to get follow up questionnaires
      /// </summary>
      /// <param name="interactionId">Interaction Id.</param>
      /// <returns>Follow up questionnaire data.</returns>
      public FollowUpQuestionnaireData GetFollowUpQuestionnaires(int interactionId)
      {
         // This default instance is returned when no row exists; otherwise it is discarded and
         // replaced by the one the mapper builds.
         FollowUpQuestionnaireData followUpQuestionnaireData = new FollowUpQuestionnaireData();

         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[rm].[GetFollowUpQuestionnaires]"))
            {
               command.AddInParameter("@Username", SqlDbType.NVarChar, Username);
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               using (IDataReader dataReader = DBEncore.GetDataReader(command))
               {
                  if (dataReader.Read())
                  {
                     // The follow-up mapper builds its own container instead of filling this one,
                     // because it reads both numeric Q columns and text F columns.
                     followUpQuestionnaireData = GetFollowupQuestionnaireDataFromDataReader(dataReader);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve follow up questionnaire for interaction " + interactionId, ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return followUpQuestionnaireData;
      }


      /// <summary>
      /// Gets the custom questionnaires.
      /// </summary>
      /// <param name="interactionId">The interaction id.</param>
      /// <returns></returns>
      public CustomQuestionnaireInteractionData GetCustomQuestionaire(int interactionId)
      {
         // The result is filled from the responses stored for one interaction, so it includes the
         // interaction time and creator details.
         CustomQuestionnaireInteractionData customQuestionnaireData = new CustomQuestionnaireInteractionData();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[dbo].[GetCustomQuestionnaireResponsesByInteractionID]"))
            {
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               using (System.Data.DataTable dataRows = DBEncore.GetDataTable(command))
               {
                  // The helper reads the template name and version from the first row, so it is
                  // only called when at least one row exists; otherwise the empty container is
                  // returned.
                  if (dataRows.Rows != null && dataRows.Rows.Count > 0)
                  {
                     customQuestionnaireData = FillGenericCustomQuestionnaireFromDataReader(dataRows.Rows, false);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve custom questionnaire for interaction " + interactionId, ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return customQuestionnaireData;
      }

      /// <summary>
      /// Gets the blank custom questionaire.
      /// </summary>
      /// <param name="questionnaireTemplateId">The questionnaire template id.</param>
      /// <returns></returns>
      public CustomQuestionnaireInteractionData GetBlankCustomQuestionaire(int questionnaireTemplateId)
      {
         CustomQuestionnaireInteractionData customQuestionnaireData = new CustomQuestionnaireInteractionData();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[dbo].[GetCustomQuestionnaireByTemplateIDForPatient]"))
            {
               command.AddInParameter("@QuestionnaireTemplateID", SqlDbType.Int, questionnaireTemplateId);
               using (System.Data.DataTable dataRows = DBEncore.GetDataTable(command))
               {
                  if (dataRows.Rows != null && dataRows.Rows.Count > 0)
                  {
                     // Passing true makes the helper skip the interaction time and creator fields,
                     // which a template that has not been filled in does not supply; question text
                     // and required flags are still read.
                     customQuestionnaireData = FillGenericCustomQuestionnaireFromDataReader(dataRows.Rows, true);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // The message names GetQuestionnaireQuestionsAndTemplateInfo, not this method's name,
            // so a search for the text in logs leads to that name.
            throw new DataAccessException("Error in GetQuestionnaireQuestionsAndTemplateInfo. Template ID was  : " + questionnaireTemplateId, ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return customQuestionnaireData;
      }

      /// <summary>
      /// Gets the CCB audit data.
      /// </summary>
      /// <param name="ccbNumber">The CCB number.</param>
      /// <returns></returns>
      public System.Collections.Generic.List<DeviceApprovalAuditEntryData> GetCCBAuditData(string ccbNumber)
      {
         // The list gets one entry per audit row in reader order and stays empty when nothing
         // matches ccbNumber.
         System.Collections.Generic.List<DeviceApprovalAuditEntryData> deviceApprovalAuditEntryDataList = new System.Collections.Generic.List<DeviceApprovalAuditEntryData>();
         // The command is created outside the try, so a failure in CreateCommand propagates as is
         // instead of being wrapped as DataAccessException.
         using (ISqlCommandWrapper command = DBEncore.CreateCommand("[dbo].[GetDeviceStatusAuditLogByTicketNumber]"))
         {
            try
            {
               // NChar is a fixed-length type, so SQL Server pads a shorter value with trailing
               // spaces before comparing it.
               command.AddInParameter("@TicketNumber", SqlDbType.NChar, ccbNumber);
               using (IDataReader dataReader = DBEncore.GetDataReader(command))
               {
                  while (dataReader.Read())
                  {
                     DeviceApprovalAuditEntryData deviceApprovalAuditEntryData = new DeviceApprovalAuditEntryData();
                     deviceApprovalAuditEntryData.CountryId = Utility.GetSafeInt(dataReader["CountryID"]);
                     deviceApprovalAuditEntryData.CurrentEnabledState = Utility.GetSafeBoolean(dataReader["CurrentEnabledState"]);
                     deviceApprovalAuditEntryData.CurrentRxRemotelyState = Utility.GetSafeBoolean(dataReader["CurrentRxRemotelyState"]);
                     deviceApprovalAuditEntryData.CurrentRxToCardState = Utility.GetSafeBoolean(dataReader["CurrentRxToCardState"]);
                     deviceApprovalAuditEntryData.DateCreated = Utility.GetSafeDateTime(dataReader["DateCreated"]);
                     deviceApprovalAuditEntryData.PreviousEnabledState = Utility.GetSafeBoolean(dataReader["PreviousEnabledState"]);
                     deviceApprovalAuditEntryData.PreviousRxRemotelyState = Utility.GetSafeBoolean(dataReader["PreviousRxRemotelyState"]);
                     deviceApprovalAuditEntryData.PreviousRxToCardState = Utility.GetSafeBoolean(dataReader["PreviousRxToCardState"]);
                     deviceApprovalAuditEntryData.Username = Utility.GetSafeString(dataReader["Username"]);
                     // The DeviceCode column is stored in DeviceDescription; no separate
                     // description column is read.
                     deviceApprovalAuditEntryData.DeviceDescription = Utility.GetSafeString(dataReader["DeviceCode"]);
                     deviceApprovalAuditEntryDataList.Add(deviceApprovalAuditEntryData);
                  }
               }
            }
            catch (Exception ex)
            {
               throw new DataAccessException("Error in GetCCBAuditData. CCB Id was  : " + ccbNumber, ex);
            }
            finally
            {
               DBEncore.Disconnect();
            }
         }
         return deviceApprovalAuditEntryDataList;
      }

      /// <summary>
      /// Gets the device performance check by interactionID.
      /// </summary>
      /// <param name="interactionId">The interaction id.</param>
      /// <returns></returns>
      public PerformanceCheckData GetDevicePerformanceCheckByInteractionID(int interactionId)
      {
         // Each result row becomes one raw performance code, and the interaction time and creator
         // id arrive through output parameters instead of columns.
         PerformanceCheckData performanceCheckDC = new PerformanceCheckData();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetDevicePerformanceCheckByInteractionID"))
            {
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               // Output parameters are declared before the call; their values can only be read
               // after the result set has been consumed.
               command.AddOutParameter("@InteractionTime", SqlDbType.DateTime);
               command.AddOutParameter("@CreatedBy", SqlDbType.Int);
               using (DataTable dataTable = DBEncore.GetDataTable(command))
               {
                  if (dataTable.Rows.Count > 0)
                  {
                     PerformanceCheckCodeRaw perfCodeRaw;
                     foreach (DataRow dataRow in dataTable.Rows)
                     {
                        // CodeID and SequenceNumber are cast directly to byte, and RawData to
                        // byte[], so these columns must be non-null tinyint and binary values; a
                        // DBNull value throws InvalidCastException, which is wrapped below; the
                        // List<byte> constructor copies the array's bytes.
                        perfCodeRaw = new PerformanceCheckCodeRaw(
                            (byte)dataRow["CodeID"],
                            (byte)dataRow["SequenceNumber"],
                            new System.Collections.Generic.List<byte>((byte[])dataRow["RawData"]),
                            Utility.GetSafeString(dataRow["ObfuscatedStringData"]));

                        performanceCheckDC.RawPerformanceCodes.Add(perfCodeRaw);
                     }
                  }

                  // SQL Server sends output parameter values after the rows, so they are read only
                  // once GetDataTable has loaded the whole result set.
                  performanceCheckDC.InteractionTime = Utility.GetSafeDateTime(command.GetParameterValue("@InteractionTime"));

                  int createdBy = Utility.GetSafeInt(command.GetParameterValue("@CreatedBy"));
                  // Unlike the other callers in this class, this one passes the creator id to
                  // FillCreatedByName without first checking that it is positive.
                  CoreReportUtilities.FillCreatedByName(performanceCheckDC, createdBy);
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Could not retrieve Device Performance Check data by Interaction " + interactionId, ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return performanceCheckDC;
      }

      /// <summary>
      /// Gets the patient's contacts.
      /// </summary>
      /// <param name="patientId">The patient id.</param>
      /// <returns></returns>
      public PatientContactInteraction GetPatientContacts(int patientId, int interactionId)
      {
         // When the reader has no row, this empty contact is returned; only the first row is
         // mapped even if the procedure returns several.
         PatientContactInteraction contact = new PatientContactInteraction();
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("rm.GetContactsByInteraction"))
            {
               command.AddInParameter("@Username", SqlDbType.NVarChar, Username);
               command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               using (IDataReader reader = DBEncore.GetDataReader(command))
               {
                  if (reader.Read())
                  {
                     // PopulatePatientContact copies the contact date into InteractionTime and the
                     // reason text from the Description column.
                     PopulatePatientContact(reader, contact);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // The message names only the patient id, although the lookup also depends on
            // interactionId.
            throw new DataAccessException("Could not retrieve contact list for patient " + patientId, ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return contact;
      }

      /// <summary>
      /// Gets the compliance vic90 data from data reader.
      /// </summary>
      /// <param name="dr">The dr.</param>
      /// <returns></returns>
      private static ComplianceVIC90Data GetComplianceVIC90DataFromDataReader(DataRow dr)
      {
         // Despite its name, this helper reads a DataRow; Best30CompliantDays fills
         // CompliantDaysIn30DayPeriod, CompliantDays and DaysWithUsage fill the 90-day counts,
         // RangeAchieved fills NinetyDayRangeAchieved, and nullable readers are used only for the
         // Best30 dates and the three day counts.
         return new ComplianceVIC90Data()
         {
            AverageCode = Utility.GetSafeBoolean(dr["AverageCode"]),
            AverageTherapyHoursPerDay = Utility.GetSafeDouble(dr["AverageTherapyHoursPerDay"]),
            Best30StartDate = Utility.GetSafeNullableDateTime(dr["Best30StartDate"]),
            Best30EndDate = Utility.GetSafeNullableDateTime(dr["Best30EndDate"]),
            CompliantDaysIn30DayPeriod = Utility.GetSafeNullableByte(dr["Best30CompliantDays"]),
            CompliantDaysIn90DayPeriod = Utility.GetSafeNullableByte(dr["CompliantDays"]),
            DaysWithUsageIn90DayPeriod = Utility.GetSafeNullableByte(dr["DaysWithUsage"]),
            InteractionTime = Utility.GetSafeDateTime(dr["InteractionTime"]),
            VIC90Code = Utility.GetSafeString(dr["VIC90Code"]),
            StartDate = Utility.GetSafeDateTime(dr["StartDate"]),
            EndDate = Utility.GetSafeDateTime(dr["EndDate"]),
            ProvidedBy = Utility.GetSafeString(dr["ProvidedBy"]),
            RecordedBy = Utility.GetSafeString(dr["RecordedBy"]),
            NinetyDayRangeAchieved = Utility.GetSafeBoolean(dr["RangeAchieved"])
         };
      }

      /// <summary>
      /// Fills the generic questionnaire from data reader.
      /// </summary>
      /// <param name="dr">The dr.</param>
      /// <param name="questionnaire">The questionnaire.</param>
      /// <param name="numberOfQuestions">The number of questions.</param>
      private static void FillGenericQuestionnaireFromDataReader(IDataReader dr, QuestionnaireInteractionData questionnaire, int numberOfQuestions)
      {
         // These header fields are read from the current reader row, so the caller must have
         // called Read and received true before calling this helper.
         questionnaire.InteractionTime = Utility.GetSafeDateTime(dr["InteractionTime"]);
         questionnaire.CreatedByTitle = Utility.GetSafeString(dr["CreatedByTitle"]);
         questionnaire.CreatedByFirstName = Utility.GetSafeString(dr["CreatedByFirstName"]);
         questionnaire.CreatedByLastName = Utility.GetSafeString(dr["CreatedByLastName"]);

         // The loop runs from 1 through numberOfQuestions inclusive; for example,
         // numberOfQuestions 10 reads Q1..Q10 and adds ten questions numbered 1..10 to the list
         // already on the container.
         for (int i = 1; i <= numberOfQuestions; i++)
         {
            Question q = new Question();
            q.QuestionNumber = i;
            // Each column name is built as "Q" plus the number; a missing column makes the reader
            // indexer throw instead of skipping that question.
            q.Answer = Utility.GetSafeInt(dr["Q" + i.ToString()]);
            questionnaire.Questions.Add(q);
         }
      }

      /// <summary>
      /// Gets the followup questionnaire data from data reader.
      /// </summary>
      /// <param name="dr">The dr.</param>
      /// <returns></returns>
      private static FollowUpQuestionnaireData GetFollowupQuestionnaireDataFromDataReader(IDataReader dr)
      {
         // A fresh container is built here, so the questions are never added on top of ones from
         // an earlier read.
         FollowUpQuestionnaireData followUpQuestionnaireData = new FollowUpQuestionnaireData();
         followUpQuestionnaireData.InteractionTime = Utility.GetSafeDateTime(dr["InteractionTime"]);
         followUpQuestionnaireData.CreatedByTitle = Utility.GetSafeString(dr["CreatedByTitle"]);
         followUpQuestionnaireData.CreatedByFirstName = Utility.GetSafeString(dr["CreatedByFirstName"]);
         followUpQuestionnaireData.CreatedByLastName = Utility.GetSafeString(dr["CreatedByLastName"]);

         // _numberOfFollowupQuestions is 12, so this reads Q1..Q12 for numeric answers and F1..F12
         // for free-text answers.
         for (int i = 1; i <= _numberOfFollowupQuestions; i++)
         {
            Question q = new Question();
            q.QuestionNumber = i;
            q.Answer = Utility.GetSafeInt(dr["Q" + i]);
            // Each question has both a numeric answer and a text answer, taken from the Q and F
            // columns with the same number.
            q.TextAnswer = Utility.GetSafeString(dr["F" + i]);
            followUpQuestionnaireData.Questions.Add(q);
         }

         return followUpQuestionnaireData;
      }

      /// <summary>
      /// Fills the generic custom questionnaire from data reader.
      /// </summary>
      /// <param name="drc">The DRC.</param>
      /// <param name="blankQuestionnaire">if set to <c>true</c> [blank questionnaire].</param>
      /// <returns></returns>
      private static CustomQuestionnaireInteractionData FillGenericCustomQuestionnaireFromDataReader(System.Data.DataRowCollection drc,
                                                                                                     bool blankQuestionnaire)
      {
         CustomQuestionnaireInteractionData customQuestionnaire = new CustomQuestionnaireInteractionData();
         // The template name and version come from the first row only; the callers check that at
         // least one row exists, because drc[0] throws on an empty collection.
         customQuestionnaire.QuestionnaireTitle = Utility.GetSafeString(drc[0]["TemplateName"]);
         customQuestionnaire.QuestionnaireVersion = Utility.GetSafeInt(drc[0]["TemplateVersion"]);

         // Interaction time and creator fields are copied only for a filled questionnaire; a blank
         // template leaves them at their defaults.
         if (!blankQuestionnaire)
         {
            customQuestionnaire.InteractionTime = Utility.GetSafeDateTime(drc[0]["InteractionTime"]);
            customQuestionnaire.CreatedByTitle = Utility.GetSafeString(drc[0]["CreatedByTitle"]);
            customQuestionnaire.CreatedByFirstName = Utility.GetSafeString(drc[0]["CreatedByFirstName"]);
            customQuestionnaire.CreatedByLastName = Utility.GetSafeString(drc[0]["CreatedByLastName"]);
         }

         // Every row, including the first, becomes one question; the first row supplies both the
         // header fields and question data.
         foreach (System.Data.DataRow dr in drc)
         {
            CustomQuestion question = new CustomQuestion();
            // Number comes from QuestionOrderID, but QuestionList keeps the order of the rows,
            // with no sorting by that number.
            question.Number = Utility.GetSafeInt(dr["QuestionOrderID"]);
            question.Required = Utility.GetSafeBoolean(dr["IsRequired"]);
            question.Response = Utility.GetSafeString(dr["Response"]);
            question.Text = Utility.GetSafeString(dr["QuestionText"]);

            customQuestionnaire.QuestionList.Add(question);
         }
         return customQuestionnaire;
      }

      /// <summary>
      /// Populates the patient contact.
      /// </summary>
      /// <param name="dr">The dr.</param>
      /// <param name="contact">The contact.</param>
      private static void PopulatePatientContact(IDataReader dr, PatientContactInteraction contact)
      {
         // If either argument is null, the helper returns without doing anything, so a null
         // contact is never filled and no error is raised.
         if (dr != null && contact != null)
         {
            contact.InteractionTime = Utility.GetSafeDateTime(dr["ContactDate"]);
            contact.TypeDescription = Utility.GetSafeString(dr["PatientContactTypeDescription"]);
            contact.ReasonDescription = Utility.GetSafeString(dr["Description"]);
            contact.Notes = Utility.GetSafeString(dr["Notes"]);
            contact.CreatedByFirstName = Utility.GetSafeString(dr["CreatedByFirstName"]);
            contact.CreatedByLastName = Utility.GetSafeString(dr["CreatedByLastName"]);
            contact.CreatedByTitle = Utility.GetSafeString(dr["CreatedByTitle"]);
         }
      }

      /// <summary>
      /// Gets the equipment by interaction.
      /// </summary>
      /// <param name="patientId">The patient id.</param>
      /// <param name="interactionId">The interaction id.</param>
      /// <param name="eType">The equipment type.</param>
      /// <returns></returns>
      public EquipmentInteraction GetEquipmentByInteraction(int patientId, int interactionId, Encore.DataContainers.EquipmentType eType)
      {
         // Stays null when there is no row or when the row's type cannot be parsed, so callers
         // must check the result for null.
         EquipmentInteraction equipment = null;

         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetEquipmentPrescriptionByInteractionID"))
            {
               command.AddInParameter("@Username", SqlDbType.NVarChar, Username);
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               // The caller's equipment type enum is passed straight into a TinyInt parameter, so
               // its underlying values must fit in 0..255.
               command.AddInParameter("@EquipmentTypeID", SqlDbType.TinyInt, eType);
               using (DataTable dataTable = DBEncore.GetDataTable(command))
               {
                  if (dataTable.Rows.Count > 0)
                  {
                     DataRow dataRow = dataTable.Rows[0];
                     Zentevik.Obtedex.ActiveReports.DataContainers.EquipmentType equipmentType;
                     // The row's EquipmentTypeId is converted through its string form into the
                     // report-side EquipmentType enum, a different type from the eType parameter;
                     // if that fails, no container is created.
                     if (EnumHelper.TryParse<Zentevik.Obtedex.ActiveReports.DataContainers.EquipmentType>(dataRow["EquipmentTypeId"].ToString(), out equipmentType))
                     {
                        // ExpirationDate is always set to DateTime.MinValue; no expiration column
                        // is read.
                        equipment = new EquipmentInteraction(equipmentType)
                        {
                           Comments = Utility.GetSafeString(dataRow["Comments"]),
                           Description = Utility.GetSafeString(dataRow["Description"]),
                           ExpirationDate = DateTime.MinValue,
                           InteractionTime = Utility.GetSafeDateTime(dataRow["InteractionTime"]),
                           SerialNumber = Utility.GetSafeString(dataRow["SerialNumber"]),
                        };
                        // fill CreatedBy[FirstName, Lastname and Title] properties
                        int createdBy = Utility.GetSafeInt(dataRow["CreatedBy"]);
                        // The creator name is looked up only for a positive id, and only after the
                        // container exists.
                        if (createdBy > 0)
                        {
                           CoreReportUtilities.FillCreatedByName(equipment, createdBy);
                        }
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new DataAccessException("Unable to load equipment prescription via interactionID.", ex);
         }
         finally
         {
            DBEncore.Disconnect();
         }

         return equipment;
      }

      /// <summary>
      /// Gets the patient data.
      /// </summary>
      /// <param name="patientId">The patient id.</param>
      /// <returns></returns>
      public Patient GetPatientData(int patientId)
      {
         // This default Patient is returned when no row exists; the address, physician and office
         // objects are created only when a row is mapped.
         Patient patient = new Patient();

         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[rm].[GetPatientDemographics]"))
            {
               // The user name comes from the current thread principal, not from Username; if that
               // identity is not an EncoreIdentity, the cast throws, and since this method has no
               // catch, the error is not wrapped.
               EncoreIdentity encoreIdentity = (EncoreIdentity)System.Threading.Thread.CurrentPrincipal.Identity;
               command.AddInParameter("@Username", SqlDbType.NVarChar, encoreIdentity.Name);
               command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
               using (DataTable dataTable = DBEncore.GetDataTable(command))
               {
                  if (dataTable != null && dataTable.Rows != null && dataTable.Rows.Count > 0)
                  {
                     DataRow dataRow = dataTable.Rows[0];

                     // DBNull.ToString returns an empty string, so null text columns become empty
                     // strings here and not null.
                     patient.FirstName = dataRow["PatientFirstName"].ToString();
                     patient.MiddleName = dataRow["PatientMiddleName"].ToString();
                     patient.LastName = dataRow["PatientLastName"].ToString();
                     patient.PatientAddress = new AddressDC();
                     patient.PatientAddress.Street1 = dataRow["Address1"].ToString();
                     patient.PatientAddress.Street2 = dataRow["Address2"].ToString();
                     patient.PatientAddress.City = dataRow["City"].ToString();
                     patient.PatientAddress.State = dataRow["STATE"].ToString();
                     patient.PatientAddress.PostalCode = dataRow["PostalCode"].ToString();
                     patient.PatientAddress.Country = dataRow["Country"].ToString();
                     patient.FacilityPatientID = dataRow["PatientUUID"].ToString();
                     patient.HomePhone = dataRow["HomePhone"].ToString();
                     patient.WorkPhone = dataRow["WorkPhone"].ToString();
                     patient.Email = dataRow["Email"].ToString();
                     patient.Fax = dataRow["Fax"].ToString();
                     // The birth date and time zone go through Utility readers, unlike the
                     // surrounding text fields, which use plain ToString.
                     patient.BirthDate = Utility.GetSafeNullableDateTime(dataRow["BirthDate"]);
                     patient.CurrentMaskDescription = dataRow["Mask"].ToString();
                     patient.PatientTimeZoneOffset = Utility.GetSafeDouble(dataRow["TimeZone"]);

                     patient.SleepDoctor = new Physician();
                     patient.SleepDoctor.FirstName = dataRow["SleepDrFirstName"].ToString();
                     patient.SleepDoctor.LastName = dataRow["SleepDrLastName"].ToString();
                     patient.SleepDoctor.Title = dataRow["SleepDrTitle"].ToString();
                     patient.SleepDoctor.Address = new AddressDC();
                     patient.SleepDoctor.Address.Street1 = dataRow["SleepDrAddress1"].ToString();
                     patient.SleepDoctor.Address.Street2 = dataRow["SleepDrAddress2"].ToString();
                     patient.SleepDoctor.Address.City = dataRow["SleepDrCity"].ToString();
                     patient.SleepDoctor.Address.State = dataRow["SleepDrState"].ToString();
                     patient.SleepDoctor.Address.PostalCode = dataRow["SleepDrPostalCode"].ToString();
                     patient.SleepDoctor.ContactMethods = new ContactMethodsData();
                     // The sleep doctor's phone, fax and email are stored as separate contact
                     // method types; the primary care physician gets only a Direct phone.
                     patient.SleepDoctor.ContactMethods.SetValue(ContactMethodType.Direct, dataRow["SleepDrPhone"].ToString());
                     patient.SleepDoctor.ContactMethods.SetValue(ContactMethodType.Fax, dataRow["SleepDrFax"].ToString());
                     patient.SleepDoctor.ContactMethods.SetValue(ContactMethodType.EMail, dataRow["SleepDrEmail"].ToString());
                     patient.SleepDoctor.GroupPractice = dataRow["SleepDrGroupPractice"].ToString();

                     patient.PrimaryCarePhysician = new Physician();
                     patient.PrimaryCarePhysician.FirstName = dataRow["PCPFirstName"].ToString();
                     patient.PrimaryCarePhysician.LastName = dataRow["PCPLastName"].ToString();
                     patient.PrimaryCarePhysician.Title = dataRow["PCPTitle"].ToString();
                     patient.PrimaryCarePhysician.ContactMethods = new ContactMethodsData();
                     patient.PrimaryCarePhysician.ContactMethods.SetValue(ContactMethodType.Direct, dataRow["PCPPhone"].ToString());

                     patient.ClinicianFirstName = dataRow["ClinicianFirstName"].ToString();
                     patient.ClinicianLastName = dataRow["ClinicianLastName"].ToString();
                     patient.ClinicianTitle = dataRow["ClinicianTitle"].ToString();

                     patient.Office = new Office();
                     // The logo and, further down, PatientPhoto are stored as raw column objects,
                     // so they hold DBNull.Value when the column is null, not a byte array.
                     patient.Office.FacilityLogo = dataRow["OfficeLogo"];
                     patient.Office.FacilityName = dataRow["OfficeName"].ToString();
                     patient.Office.OfficeAddress = new AddressDC();
                     patient.Office.OfficeAddress.Street1 = dataRow["OfficeAddress1"].ToString();
                     patient.Office.OfficeAddress.Street2 = dataRow["OfficeAddress2"].ToString();
                     patient.Office.OfficeAddress.City = dataRow["OfficeCity"].ToString();
                     patient.Office.OfficeAddress.State = dataRow["OfficeState"].ToString();
                     patient.Office.OfficeAddress.PostalCode = dataRow["OfficePostalCode"].ToString();
                     patient.Office.OfficeAddress.Country = dataRow["OfficeCountry"].ToString();

                     patient.PatientPhoto = dataRow["PatientPhoto"];
                  }
               }
            }
         }
         finally
         {
            // With no catch block, exceptions from this method reach callers in their original
            // type, while Disconnect still runs.
            DBEncore.Disconnect();
         }

         return patient;
      }

      /// <summary>
      /// Gets the low saturation threshold.
      /// </summary>
      /// <param name="patientId">The patient identifier.</param>
      /// <returns></returns>
      public int GetLowSaturationThreshold(int patientId)
      {
         // The -1 starting value is overwritten by the cast below on every normal path; if the
         // cast fails, the method throws instead of returning.
         int lowSatThresh = -1;

         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[rm].[GetLowSaturationThreshold]"))
            {
               command.AddInParameter("@PatientID", SqlDbType.Int, patientId);

               // An unboxing cast needs ExecuteScalar to return a boxed int; a null, DBNull or
               // other numeric type throws, and because this method has no catch block, that
               // exception reaches the caller unwrapped.
               lowSatThresh = (int)DBEncore.ExecuteScalar(command);
            }
         }
         finally
         {
            DBEncore.Disconnect();
         }

         return lowSatThresh;
      }

      /// <summary>
      /// Gets the mask replacement months.
      /// </summary>
      /// <param name="patientId">The patient identifier.</param>
      /// <returns></returns>
      public int GetMaskReplacementMonths(int patientId)
      {
         // This value is used only if ExecuteNonQuery throws; on a normal return, the output
         // parameter's value replaces it.
         int maskReplacementMonths = 0;

         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[rm].[GetMaskReplacementMonths]"))
            {
               EncoreIdentity encoreIdentity = (EncoreIdentity)System.Threading.Thread.CurrentPrincipal.Identity;
               command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
               // The result comes back through this output parameter, not a result set, which is
               // why ExecuteNonQuery is used below.
               command.AddOutParameter("@MaskReplacementMonths", SqlDbType.Int);

               DBEncore.ExecuteNonQuery(command);

               // The output value is read only after ExecuteNonQuery has finished, because it is
               // filled in when the command completes.
               maskReplacementMonths = Utility.GetSafeInt(command.GetParameterValue("@MaskReplacementMonths"));
            }
         }
         finally
         {
            DBEncore.Disconnect();
         }

         return maskReplacementMonths;
      }

      /// <summary>
      /// Fetches the Suspect flag, FirstSessionTime and the LastSessionTime corresponding to the given interaction id from the device audit for the selected therapy serial number.
      /// </summary>
      ///  <param name="interactionId">The interaction identifier.</param>
      /// <returns></returns>
      public Tuple<DateTime, DateTime, bool> GetDownloadEndpointsByInteractionId(int interactionId)
      {
         // The tuple is created only after the command succeeds; any failure propagates unwrapped,
         // since there is no catch block.
         Tuple<DateTime, DateTime, bool> segmentMinMaxSuspectData = null;
         try
         {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("[dbo].[GetDownloadEndPointsByInteractionID]"))
            {
               command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
               // All three results are output parameters, so no reader is needed, and
               // ExecuteNonQuery is enough to fill them.
               command.AddOutParameter("@Suspect", SqlDbType.Bit);
               command.AddOutParameter("@FirstSessionTime", SqlDbType.DateTime);
               command.AddOutParameter("@LastSessionTime", SqlDbType.DateTime);

               DBEncore.ExecuteNonQuery(command);

               DateTime firstSessionTime = Utility.GetSafeDateTime(command.GetParameterValue("@FirstSessionTime"));
               DateTime lastSessionTime = Utility.GetSafeDateTime(command.GetParameterValue("@LastSessionTime"));
               bool isSuspect = Utility.GetSafeBoolean(command.GetParameterValue("@Suspect"));
               // Tuple order is Item1 first session time, Item2 last session time, Item3 the
               // suspect flag, which matches the order in the method's return type.
               segmentMinMaxSuspectData = new Tuple<DateTime, DateTime, bool>(firstSessionTime, lastSessionTime, isSuspect);
            }
         }
         finally
         {
            DBEncore.Disconnect();
         }
         return segmentMinMaxSuspectData;
      }

   }
}
