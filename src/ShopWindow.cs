/*
 * Manages one shop screen, created from a resource prefab and kept in a static field, with static
 * entry points that open it on a given page and report the outcome through callbacks. Each
 * ShowMoney, ShowPremium or ShowFuel call stores the close, success and failure callbacks, sets
 * Constants.shopStage, opens the screen and logs the opening. Purchase results come back through
 * PackBuyed and PackFail, which invoke the stored callbacks. Close hides the screen and runs the
 * close callback. Callbacks stay in static fields until the next Show call replaces them.
 */
using UnityEngine;

using System.Collections;

using Dordevel;
using Dordevel.Purchasing;

public class ShopWindow : MonoBehaviour
{
	static GameObject ShopScreen;

	public static ShopWindow instance;

    public Purchaser purchaser;

    public BuyerManager buyer;

	void Awake()
	{
		instance = this;

		// The screen is built only once, but every Awake still reads buyer and purchaser from it.
		if (ShopScreen == null) {
			GameObject prefab = Resources.Load("UI/ShopScreen") as GameObject;
			ShopScreen = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
			ShopScreen.name = "ShopScreen";
			ShopScreen.GetComponent<WindowShopController>().Init();
            // As with the card window, the screen is initialised now and hidden one frame later.
            StartCoroutine(HideNextFrame());
		}
        buyer = ShopScreen.GetComponent<BuyerManager>();
        purchaser = ShopScreen.GetComponent<Purchaser>();
    }

    IEnumerator HideNextFrame()
    {
        yield return null;
        ShopScreen.GetComponent<WindowShopController>().Hide();
    }

    static System.Action ShopClosed = null;
    static System.Action BuyFailed = null;
    static System.Action BuySuccess = null;
    /// <summary>
    /// Show replaces all three callbacks; omitted ones become null and are not called.
    /// </summary>
    public static void Show(System.Action onClosed = null, System.Action onBuySuccess = null, System.Action onBuyFail = null)
	{
        ShopClosed = onClosed;
        BuyFailed = onBuyFail;
        BuySuccess = onBuySuccess;

        if (ShopScreen != null) {
			ShopScreen.GetComponent<WindowShopController>().Show();
		}
	}

    public static void ShowMoney(System.Action onClosed = null, System.Action onBuySuccess = null, System.Action onBuyFail = null)
    {
        ShopClosed = onClosed;
        BuyFailed = onBuyFail;
        BuySuccess = onBuySuccess;

        if (ShopScreen != null)
        {
            // The stage is set before Show, so the screen controller opens on the chosen page. If
            // there is no screen, the stage is left unchanged and the event logs whatever stage
            // was already set.
            Constants.shopStage = Constants.ShopStages.Money;
            Show(onClosed, onBuySuccess, onBuyFail);
        }
        Analytics.LogEvent("shop_open", new System.Collections.Generic.Dictionary<string, object>()
                {
                    { "shop_stage", Constants.shopStage.ToString() }
                });
    }

    public static void ShowPremium(System.Action onClosed = null, System.Action onBuySuccess = null, System.Action onBuyFail = null)
    {
        ShopClosed = onClosed;
        BuyFailed = onBuyFail;
        BuySuccess = onBuySuccess;

        if (ShopScreen != null)
        {
            Constants.shopStage = Constants.ShopStages.Premium;
            Show(onClosed, onBuySuccess, onBuyFail);
        }
        Analytics.LogEvent("shop_open", new System.Collections.Generic.Dictionary<string, object>()
                {
                    { "shop_stage", Constants.shopStage.ToString() }
                });
    }

    public static void ShowFuel(System.Action onClosed = null, System.Action onBuySuccess = null, System.Action onBuyFail = null)
    {
        ShopClosed = onClosed;
        BuyFailed = onBuyFail;
        BuySuccess = onBuySuccess;

        if (ShopScreen != null)
        {
            Constants.shopStage = Constants.ShopStages.Fuel;
            Show(onClosed, onBuySuccess, onBuyFail);
        }
        Analytics.LogEvent("shop_open", new System.Collections.Generic.Dictionary<string, object>()
                {
                    { "shop_stage", Constants.shopStage.ToString() }
                });
    }

	public static void InvalidateViews()
	{
		ShopScreen.GetComponent<WindowShopController>().InvalidateViews();
	}

	public static void Close()
	{
		// The screen is hidden through HideWithAds, then the close callback runs.
		ShopScreen.GetComponent<WindowShopController>().HideWithAds();

        if (ShopClosed != null)
        {
            ShopClosed();
        }
		SoundManager.Play("click");

        Analytics.LogEvent("shop_close");

    }

    public static string lastBuyedItem;
    /// <summary>
    /// Credits the amount MoneyList gives for the current BuyerManager.buyId to the given
    /// PlayerInfo parameter, then resets the buyer with SetValues(false). It then runs the success
    /// callback and logs the parameter name with that amount. It needs instance, which Awake sets.
    /// </summary>
    public static void PackBuyed(PlayerInfo.Param param)
    {
        PlayerInfo.Add(param, MoneyList.GetAdd(BuyerManager.buyId));
        instance.buyer.SetValues(false);

        if (BuySuccess != null)
        {
            BuySuccess();
        }

        Analytics.LogEvent("shop_buy", new System.Collections.Generic.Dictionary<string, object>()
                {
                    { param.ToString(), MoneyList.GetAdd(BuyerManager.buyId).ToString() }
                });
    }

    /// <summary>
    /// Invokes only the failure callback stored by the last Show.
    /// </summary>
    public static void PackFail()
    {
        if (BuyFailed != null)
        {
            BuyFailed();
        }
    }
}
