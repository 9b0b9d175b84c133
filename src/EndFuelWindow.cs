using UnityEngine;

using Dordevel;

public class EndFuelWindow : MonoBehaviour {    

	static GameObject EndFuelScreen = null;

	public static EndFuelWindow instance;

    /// <summary>
    /// Callbacks are static, so each Show replaces the ones from the last call; passing null clears
    /// them.
    /// </summary>
    static System.Action EndFuelClosed;
    static System.Action onShop1, onShop2, onShop3;

    void Awake()
	{
		instance = this;
		if (EndFuelScreen == null) {
			GameObject prefab = Resources.Load("UI/FuelPopup") as GameObject;
            EndFuelScreen = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            EndFuelScreen.name = "FuelPopup";
			EndFuelScreen.SetActive(false);
		}
	}

    public static void Show(System.Action onClosed = null, System.Action onShop1 = null, System.Action onShop2 = null, System.Action onShop3 = null)
	{
        EndFuelClosed = onClosed;

        EndFuelWindow.onShop1 = onShop1;
        EndFuelWindow.onShop2 = onShop2;
        EndFuelWindow.onShop3 = onShop3;

        // Creates the screen if Awake has not run, so Show works without an EndFuelWindow
        // instance.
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

        // The shop callbacks go to ShopWindow.ShowFuel as close, success and fail.
        ShopWindow.ShowFuel(onShop1, onShop2, onShop3);

        if (EndFuelScreen != null)
        {
            EndFuelScreen.SetActive(false);
        }
    }

    public static void Close() {
		// Throws if the screen was never created.
		EndFuelScreen.SetActive(false);

        // Runs the close callback before the click sound and the analytics event.
        if (EndFuelClosed != null)
        {
            EndFuelClosed();
        }

		SoundManager.Play("click");

        Analytics.LogEvent("end_fuel_close");
	}
}
