/*
 * Shows a shared top bar with money, premium currency and fuel. Show finds or loads the single
 * TopPanel, gives both Counters a formatter and sets them straight to the stored values.
 * CountMoney and CountPremium read instance without checking it, so Show or GenerateTopPanel must
 * run first.
 */
namespace Dordevel{
using UnityEngine;
using UnityEngine.UI;

	public class TopPanel : MonoBehaviour 
	{
		private static TopPanel instance = null;
		public Text money;
		public Text wings;
		public Text fuel;
		
		void Awake()
		{
			GenerateTopPanel ();
			Hide ();
		}

		public static void Show()
		{
			GenerateTopPanel ();
			instance.gameObject.SetActive (true);

			instance.money.GetOrAddComponent<Counter> ().SetFormatter ((val) => {
				// Values of 1000 and above are shown in thousands with one decimal: 12345 becomes
				// Round(123.45) = 123, then 123 / 10 = 12.3, shown as "12.3K".
				return val >= 1000 ? (Mathf.Round (val / 100) / 10.0f).ToString("0.0") + "K" : Mathf.Round (val).ToString();
			});
			instance.wings.GetOrAddComponent<Counter> ().SetFormatter ((val) => {
				return val >= 1000 ? (Mathf.Round (val / 100) / 10.0f).ToString("0.0") + "K" : Mathf.Round (val).ToString();
			});

			instance.money.GetOrAddComponent<Counter> ().ForceSetNumber ((int)PlayerInfo.Get (PlayerInfo.Param.Money));
			instance.wings.GetOrAddComponent<Counter> ().ForceSetNumber ((int)PlayerInfo.Get (PlayerInfo.Param.PremiumMoney));

			instance.fuel.text = (int)PlayerInfo.Get(PlayerInfo.Param.CurrentFuel) + "/" + (int)HangarPrefs.GetValue(PlayerInfo.Param.Fuel);
		}

		public static void Hide()
		{
			if (instance != null) 
			{
				instance.gameObject.SetActive (false);
			}
		}
		
		public static void GenerateTopPanel()
		{
			if (instance == null)
			{
				instance = FindObjectOfType<TopPanel>();
				if(instance  == null)
				{
					var go = (GameObject)Instantiate(Resources.Load("UI/TopPanel"));
					instance = go.GetComponent<TopPanel>();
				}
			}
		}

		public static void CountMoney(int to, bool add = true)
		{
			// When add is true, the amount is added to the counter's current number; when it is
			// false, the amount becomes the new number.
			instance.money.GetOrAddComponent<Counter> ().number = to + (add ? instance.money.GetOrAddComponent<Counter> ().number : 0);
		}

		public static void CountPremium(int to, bool add = true)
		{
			instance.wings.GetOrAddComponent<Counter> ().number = to + (add ? instance.wings.GetOrAddComponent<Counter> ().number : 0);
		}
	}
}
