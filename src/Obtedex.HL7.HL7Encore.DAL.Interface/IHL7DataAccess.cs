using Obtedex.HL7.HL7Encore.DataContainers;

namespace Obtedex.HL7.HL7Encore.DAL.Interface
{
    /// <summary>
    /// HL7 orders.
    /// </summary>
    public interface IHL7DataAccess
    {
        /// <summary>
        /// Gets the order.
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        HL7Order GetOrder(int orderId);

        /// <summary>
        /// Gets the id of the order the interaction recorded.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        int GetOrderInteractionFromInteraction(int interactionId);
    }
}
