using UnityEngine;

using Dordevel;

// The shop screen: one panel of packs per Constants.ShopStages, the current stage shown.
public class WindowShopController : MonoBehaviour
{
    // In Constants.ShopStages order.
    public GameObject[] stagePanels;

    public void Init()
    {
        gameObject.SetActive(true);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < stagePanels.Length; i++)
        {
            stagePanels[i].SetActive(i == (int)Constants.shopStage);
        }
        GetComponent<BuyerManager>().SetValues(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void HideWithAds()
    {
        Hide();
        DordevelLocator.getPlugin().ShowInterstitial();
    }

    // Balances changed elsewhere: the top panel counts toward them.
    public void InvalidateViews()
    {
        GetComponent<BuyerManager>().SetValues(true);
    }
}
