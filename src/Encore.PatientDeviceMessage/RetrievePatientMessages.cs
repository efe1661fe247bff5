/*
 * Reads patient device messages from the database through DBEncore, which comes from the DALBase
 * base class. GetPatientMessagesInteraction runs one stored procedure and reads the interaction
 * header. GetInteractionMessages calls it first, then runs a second procedure for the same id and
 * collects every message row. Every column passes through a Utility.GetSafe* conversion, and the
 * integer results are cast straight to the contract enums.
 */
using System.Data;
using Encore.PatientDeviceMessage.Contract;
using Encore.SqlServer.Contract;
using Encore.Utilities;

namespace Encore.PatientDeviceMessage
{
    /// <summary>
    /// Messages sent to patients' devices, from the database.
    /// </summary>
    public class RetrievePatientMessages : DALBase, IRetrievePatientMessages
    {
        /// <summary>
        /// The message interaction with every message it holds, deleted ones included.
        /// </summary>
        public PatientMessageSet GetInteractionMessages(string username, int country, int interactionId)
        {
            // The header is read with its own command and reader. If no header row exists,
            // MessageInteraction is null and the messages are still read.
            var messageSet = new PatientMessageSet { MessageInteraction = GetPatientMessagesInteraction(interactionId) };

            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetPatientMessages"))
            {
                command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
                // The using blocks dispose the reader and the command even if a conversion throws
                // partway through the loop.
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    while (reader.Read())
                    {
                        // Rows are added in the order the procedure returns them, and no state is
                        // filtered out, so Deleted messages are kept. The enum casts do not check
                        // their range: a MessageTypeID of 3, for example, gives an unnamed
                        // MessageType value rather than an error.
                        messageSet.Messages.Add(new Message
                        {
                            MessageID = Utility.GetSafeInt(reader["MessageID"]),
                            MessageType = (MessageType)Utility.GetSafeInt(reader["MessageTypeID"]),
                            MessageState = (MessageState)Utility.GetSafeInt(reader["MessageStateID"]),
                            MessageText = Utility.GetSafeString(reader["MessageText"]),
                            PreemptiveMessage = Utility.GetSafeBoolean(reader["PreemptiveMessage"]),
                            EffectiveDate = Utility.GetSafeDateTime(reader["EffectiveDate"]),
                            ExpectedEndDate = Utility.GetSafeNullableDateTime(reader["ExpectedEndDate"]),
                            RecurrenceCount = Utility.GetSafeInt(reader["RecurrenceCount"]),
                            RecurrenceInterval = (MessageIntervalDays)Utility.GetSafeInt(reader["RecurrenceInterval"]),
                        });
                    }
                }
            }

            return messageSet;
        }

        /// <summary>
        /// The message interaction, or null.
        /// </summary>
        public MessageInteraction GetPatientMessagesInteraction(int interactionId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetPatientMessagesInteraction"))
            {
                command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    // Null is the not-found result. Only the first row is read; any further rows
                    // are ignored.
                    if (!reader.Read())
                    {
                        return null;
                    }

                    // The CreatedBy column fills CreatedByPersonID.
                    return new MessageInteraction
                    {
                        PatientID = Utility.GetSafeInt(reader["PatientID"]),
                        CreatedByPersonID = Utility.GetSafeInt(reader["CreatedBy"]),
                        InteractionTime = Utility.GetSafeDateTime(reader["InteractionTime"]),
                        DeliveryStatus = (MessageStatus)Utility.GetSafeInt(reader["DeliveryStatus"]),
                        ClearFactoryMessages = Utility.GetSafeBoolean(reader["ClearFactoryMessages"]),
                    };
                }
            }
        }
    }
}
