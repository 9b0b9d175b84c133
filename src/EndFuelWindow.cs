/*
 * Shows the out-of-fuel popup, a single instance loaded from a resource prefab and kept in a
 * static field, and remembers the callbacks passed to Show. OpenShop hands the three shop
 * callbacks on to the fuel page of the shop and hides the popup. Close hides the popup and invokes
 * the stored close callback. Each Show replaces all four callbacks, so an omitted one becomes
 * null.
 */
using UnityEngine;

using Dordevel;

public class EndFuelWindow : MonoBehaviour {    

	static GameObject EndFuelScreen = null;

	public static EndFuelWindow instance;

    static System.Action EndFuelClosed;
    static System.Action onShopClosed, onShopBought, onShopFailed;

    void Awake()
	{
		instance = this;
		if (EndFuelScreen == null) {
			GameObject prefab = Resources.Load("UI/FuelPopup") as GameObject;
            EndFuelScreen = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            EndFuelScreen.name = "FuelPopup";
			// The popup is created inactive, so it appears only when Show is called.
			EndFuelScreen.SetActive(false);
		}
	}

    public static void Show(System.Action onClosed = null, System.Action onShopClosed = null, System.Action onShopBought = null, System.Action onShopFailed = null)
	{
        EndFuelClosed = onClosed;

        EndFuelWindow.onShopClosed = onShopClosed;
        EndFuelWindow.onShopBought = onShopBought;
        EndFuelWindow.onShopFailed = onShopFailed;

        // Show builds the popup itself if no Awake has run yet.
        if (EndFuelScreen == null)
        {
            GameObject prefab = Resources.Load("UI/FuelPopup") as GameObject;
            EndFuelScreen = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            EndFuelScreen.name = "FuelPopup";
            EndFuelScreen.SetActive(false);
        }

        if (EndFuelScreen != null)
        {
            EndFuelScreen.SetActive(true);

            Analytics.LogEvent("end_fuel_show");
        }     
	}

    public static void OpenShop()
    {
        SoundManager.Play("click");

        // The shop receives the callbacks stored by the most recent Show.
        ShopWindow.ShowFuel(onShopClosed, onShopBought, onShopFailed);

        if (EndFuelScreen != null)
        {
            EndFuelScreen.SetActive(false);
        }
    }

    public static void Close() {
		// The popup is hidden before the close callback runs.
		EndFuelScreen.SetActive(false);

        if (EndFuelClosed != null)
        {
            EndFuelClosed();
        }

		SoundManager.Play("click");

        Analytics.LogEvent("end_fuel_close");
	}
}
