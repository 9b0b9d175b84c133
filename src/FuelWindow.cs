/*
 * Handles the fuel popup's title and buttons, forwarding both buttons to EndFuelWindow.
 */
using UnityEngine;
using UnityEngine.UI;

using Dordevel;

public class FuelWindow : MonoBehaviour
{
    public Text Title;

    void Start()
    {
        // The $$ placeholder becomes fuelToStart minus current fuel; for example, 10 needed and 4
        // held shows 6.
        Title.text = Localizator.s("fuel_head").Replace("$$", (Constants.fuelToStart - PlayerInfo.Get(PlayerInfo.Param.CurrentFuel)).ToString());
    }

    public void CloseFuel()
    {
        EndFuelWindow.Close();
    }

    public void OpenShop()
    {
        // Close runs first, so the popup's close callback fires before the shop opens.
        EndFuelWindow.Close();
        EndFuelWindow.OpenShop();
    }
}
