
/*
 * Holds a store name, transaction ID and payload as plain strings.
 */
namespace Welrafen.MCMU.Managers.InApp
{
    public struct IOSAppstoreDetails
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
