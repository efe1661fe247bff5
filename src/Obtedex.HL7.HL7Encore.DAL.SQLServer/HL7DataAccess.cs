/*
 * Reads HL7 orders by running stored procedures through the inherited DBEncore member. GetOrder
 * passes the order id to "GetHL7Order", maps the first returned row into an HL7Order and returns
 * null when there is no row. GetOrderInteractionFromInteraction passes an interaction id to
 * "GetHL7OrderIDByInteraction" and returns the single scalar result. Both methods read values
 * through the Utility GetSafe helpers, so database NULLs become empty text, false, 0 or
 * DateTime.MinValue rather than exceptions.
 */
using System.Data;
using Encore.SqlServer.Contract;
using Encore.Utilities;
using Obtedex.HL7.HL7Encore.DAL.Interface;
using Obtedex.HL7.HL7Encore.DataContainers;

namespace Obtedex.HL7.HL7Encore.DAL.SQLServer
{
    /// <summary>
    /// HL7 orders, from the database.
    /// </summary>
    public class HL7DataAccess : DALBase, IHL7DataAccess
    {
        /// <summary>
        /// The order, or null.
        /// </summary>
        public HL7Order GetOrder(int orderId)
        {
            // The using block disposes the command on every exit, including the early null return
            // below.
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetHL7Order"))
            {
                command.AddInParameter("@OrderID", SqlDbType.Int, orderId);
                // The reader is nested inside the command's block, so it is disposed first.
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    // No first row means no such order; callers must handle the null result.
                    if (!reader.Read())
                    {
                        return null;
                    }

                    // Only this first row is mapped and any further rows are ignored; a NULL
                    // EffectiveTime or TransactionTime arrives as DateTime.MinValue, not as a
                    // missing value.
                    return new HL7Order
                    {
                        OrderNumber = Utility.GetSafeString(reader["OrderNumber"]),
                        Active = Utility.GetSafeBoolean(reader["Active"]),
                        UnitModeID = Utility.GetSafeInt(reader["UnitModeID"]),
                        UnitModeGroupID = Utility.GetSafeInt(reader["UnitModeGroupID"]),
                        DeviceID = Utility.GetSafeInt(reader["DeviceID"]),
                        EffectiveTime = Utility.GetSafeDateTime(reader["EffectiveTime"]),
                        TransactionTime = Utility.GetSafeDateTime(reader["TransactionTime"]),
                        Location = Utility.GetSafeString(reader["Location"]),
                        PatientClass = Utility.GetSafeString(reader["PatientClass"]),
                    };
                }
            }
        }

        /// <summary>
        /// The id of the order the interaction recorded, 0 when none.
        /// </summary>
        public int GetOrderInteractionFromInteraction(int interactionId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetHL7OrderIDByInteraction"))
            {
                command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
                // A null or DBNull result becomes 0, so 0 is the only "no order" signal.
                return Utility.GetSafeInt(DBEncore.ExecuteScalar(command));
            }
        }
    }
}
