// Stand-in for Unity IAP: the store behind it, which answers unpaid unless a test says otherwise.
namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        /// <summary>
        /// TEST HOOK, for the tests' own use only (nothing in the player or the game sets it): while
        /// true, purchases are paid; while false (the default), every purchase fails with
        /// PaymentDeclined.
        /// </summary>
        public static bool PayNextPurchases = false;
    }
}
