using Obtedex.HL7.HL7Encore.DataContainers;

namespace Obtedex.HL7.HL7Encore.DAL.Interface
{
    /// <summary>
    /// HL7 orders.
    /// </summary>
    public interface IHL7DataAccess
    {
        HL7Order GetOrder(int orderId);

        int GetOrderInteractionFromInteraction(int interactionId);
    }
}
