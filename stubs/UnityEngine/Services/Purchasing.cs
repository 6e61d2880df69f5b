// Stand-in for the Unity IAP store service (UnityEngine.Purchasing, codeless IAP button): prints, no
// network. The store answers unpaid (failed) unless a test's own call StoreStandIn.SetPaidForTests(true)
// says the buyer pays.
using System;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    // Stand-in only: the store behind the purchase.
    public static class StoreStandIn
    {
        private static bool paid;

        public static void SetPaidForTests(bool paid)
        {
            StoreStandIn.paid = paid;
        }

        internal static bool Purchase(string productId)
        {
            Console.WriteLine("[store] " + productId + ": " + (paid ? "paid" : "failed"));
            return paid;
        }
    }

    // A button that buys `productId` when its Purchase is called (the scene's Button onClick calls it),
    // then invokes onPurchaseComplete or onPurchaseFailed.
    public class IAPButton : MonoBehaviour
    {
        public string productId = "";
        public UnityEvent onPurchaseComplete = new UnityEvent();
        public UnityEvent onPurchaseFailed = new UnityEvent();

        public void Purchase()
        {
            if (StoreStandIn.Purchase(productId))
                onPurchaseComplete.Invoke();
            else
                onPurchaseFailed.Invoke();
        }
    }
}
