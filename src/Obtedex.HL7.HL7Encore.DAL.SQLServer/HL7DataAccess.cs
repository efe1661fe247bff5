using System;
using Encore.SqlServer.Contract;
using Obtedex.HL7.HL7Encore.DAL.Interface;
using Obtedex.HL7.HL7Encore.DataContainers;

namespace Obtedex.HL7.HL7Encore.DAL.SQLServer
{
    /// <summary>
    /// HL7 orders, from the database.
    /// </summary>
    public class HL7DataAccess : DALBase, IHL7DataAccess
    {
        public HL7Order GetOrder(int orderId)
        {
            throw new NotImplementedException();
        }

        public int GetOrderInteractionFromInteraction(int interactionId)
        {
            throw new NotImplementedException();
        }
    }
}
