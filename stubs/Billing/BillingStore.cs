// Stand-in for the app store's billing service: the game asks it to buy a product and it answers
// paid or unpaid. No store can be had here, so every purchase comes back unpaid; only a test that
// sets PayPurchases itself gets paid answers.
namespace Billing
{
    using System;

    public static class BillingStore
    {
        public static bool PayPurchases = false;

        public static void Purchase(string productId, Action<bool> onResult)
        {
            UnityEngine.Debug.Log("Billing: " + productId + (PayPurchases ? " paid" : " unpaid"));
            onResult(PayPurchases);
        }
    }
}
