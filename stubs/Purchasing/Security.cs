// Stands in for Unity IAP's receipt validation types (UnityEngine.Purchasing.Security).
namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
    }
}
