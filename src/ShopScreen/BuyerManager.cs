using UnityEngine;
using UnityEngine.UI;

using Dordevel;
using Dordevel.Purchasing;

// The shop's pack buttons: their amounts and prices, and the pack being bought.
public class BuyerManager : MonoBehaviour
{
    // Pack labels in MoneyList's order.
    public Text[] amounts;
    public Text[] prices;

    public static int buyId;

    // The pack buttons call this with their MoneyList index.
    public void Buy(int id)
    {
        buyId = id;
        SoundManager.Play("click");
        GetComponent<Purchaser>().BuyPack(id);
    }

    // count: the top panel counts toward the balances; otherwise it shows them at once.
    public void SetValues(bool count)
    {
        for (int i = 0; i < amounts.Length && i < MoneyList.packs.Length; i++)
        {
            amounts[i].text = SFun.SetPrice(MoneyList.GetAdd(i));
            prices[i].text = MoneyList.packs[i].price;
        }

        if (count)
        {
            TopPanel.GenerateTopPanel();
            TopPanel.CountMoney((int)PlayerInfo.Get(PlayerInfo.Param.Money), false);
            TopPanel.CountPremium((int)PlayerInfo.Get(PlayerInfo.Param.PremiumMoney), false);
        }
        else
        {
            TopPanel.Show();
        }
    }
}
