/*
 * Runs the mission-complete sequence. On enable it applies the mission bonuses and fills in the
 * money and premium summaries. It then rebuilds one hidden window per active bonus, plus a cards
 * window outside the tutorial while some cards remain unopened. After the title animation, a
 * 2-second coroutine starts ShowWindow, which shows the window at curScreen and reveals Next one
 * second later. OnNextClicked hides that window and repeats; once no windows remain, the final
 * screen appears after half a second. Coroutines are started by name, so each StopCoroutine
 * cancels an earlier run before the restart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MissionCompleteController : MonoBehaviour 
{
	public Animator missionCompleteText;
	public GameObject screenTpl;
	public GameObject panel;
	public GameObject finalScreen;
	public GameObject nextButton;
	public GameObject screenCards;
	public Text summaryMoney;
	public Text summaryPremium;
	public GameObject premiumIcon;
	public Vector3 anchoredPosition;

	int curScreen;

	List<MissionCompleteWindow> screens = new List<MissionCompleteWindow>();

	void OnEnable()
	{
		if (WorldManager.instance != null && WorldManager.instance.bonuses != null) 
		{
			finalScreen.SetActive(false);

			WorldManager.instance.bonuses.AddBonuses ();
			// This text is built between AddBonuses and SetUserBonuses, so it shows the balance
			// that PlayerInfo holds at that point, followed by the earned amount in green rich
			// text.
			summaryMoney.text = (int)PlayerInfo.Get(PlayerInfo.Param.Money) + "+<color=green>" + WorldManager.instance.bonuses.result + "</color>";
			if(WorldManager.instance.bonuses.resultPremium > 0)
			{
				summaryPremium.text = (int)PlayerInfo.Get(PlayerInfo.Param.PremiumMoney) + "+<color=green>" + WorldManager.instance.bonuses.resultPremium + "</color>";
				summaryPremium.gameObject.SetActive (true);
				premiumIcon.gameObject.SetActive(true);
			}
			else
			{
				summaryPremium.gameObject.SetActive (false);
				premiumIcon.gameObject.SetActive(false);
			}
			WorldManager.instance.bonuses.SetUserBonuses ();

			curScreen = 0;
			// Windows left from a previous enable are destroyed here, so enabling the screen again
			// does not stack them.
			foreach (MissionCompleteWindow e in screens) 
			{
				Destroy (e.gameObject);
			}
			screens.Clear ();

			foreach (BonusesManager.MissionBonus b in WorldManager.instance.bonuses.GetActiveBonuses()) 
			{
				GameObject go = Instantiate (screenTpl);

				go.transform.SetParent (panel.transform);
				go.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
				go.GetComponent<RectTransform>().localScale = Vector2.one;
				go.SetActive (false);
				go.GetComponent<MissionCompleteWindow> ().Init (b);
				screens.Add (go.GetComponent<MissionCompleteWindow> ());
			}

			if (!WorldManager.isTutorial && !CardsList.IsAllCardOpened()) 
			{
				GameObject cg = Instantiate (screenCards);
				cg.transform.SetParent (panel.transform);
				cg.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
				cg.GetComponent<RectTransform>().localScale = Vector2.one;
				cg.SetActive (false);

				screens.Add (cg.GetComponent<MissionCompleteWindow>());
			}

			nextButton.SetActive (false);
			missionCompleteText.gameObject.SetActive (true);
			missionCompleteText.Play ("MissionCompleteText");

			StopCoroutine ("AfterMissionCompleteText");
			StartCoroutine ("AfterMissionCompleteText");
		}
	}

	IEnumerator AfterMissionCompleteText()
	{
		yield return new WaitForSeconds (2.0f);

		StopCoroutine ("ShowWindow");
		StartCoroutine ("ShowWindow");
	}

	IEnumerator ShowWindow()
	{

		nextButton.SetActive (false);

		if (curScreen < screens.Count) 
		{
			// The cards window is recognized by "ResultCards" in its object name and is given
			// three newly created cards.
			if (screens [curScreen].name.Contains ("ResultCards")) 
			{
				screens [curScreen].Show (CardsWindow.CreateCard(false, true), CardsWindow.CreateCard(false, true), CardsWindow.CreateCard(false, true));
			} 
			else
			{
				screens [curScreen].Show ();
			}

			// The index moves forward before the delay, so OnNextClicked hides screens[curScreen -
			// 1], which is the window just shown.
			curScreen++;
			yield return new WaitForSeconds (1.0f);
			nextButton.SetActive (true);
		} 
		else 
		{
			// This branch is reached when Next is pressed on the last window, or straight away
			// when there are no windows.
			StopCoroutine ("ShowFinalWindow");
			StartCoroutine ("ShowFinalWindow");
			yield return null;
		}

	}


	IEnumerator ShowFinalWindow()
	{
		yield return new WaitForSeconds (0.5f);
		finalScreen.SetActive (true);
	}

	public void OnNextClicked()
	{
		nextButton.SetActive (false);
		screens [curScreen - 1].Hide ();
		StopCoroutine ("ShowWindow");
		StartCoroutine ("ShowWindow");
		Dordevel.SoundManager.Play ("click");
	}
		
	public void GoHangar()
	{
		Dordevel.SoundManager.Play ("click");
		WorldManager.instance.GoHangar ();
	}
}
