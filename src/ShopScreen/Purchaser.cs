namespace Dordevel.Purchasing
{
    using UnityEngine;
    using Billing;

    // Buys the store's packs: a paid pack goes to ShopWindow.PackBuyed, an unpaid one to PackFail.
    public class Purchaser : MonoBehaviour
    {
        public void BuyPack(int id)
        {
            MoneyList.Pack pack = MoneyList.packs[id];
            BillingStore.Purchase(pack.productId, (paid) =>
            {
                if (paid)
                    ShopWindow.PackBuyed(pack.param);
                else
                    ShopWindow.PackFail();
            });
        }
    }
}
