/*
 * Every half second, unless the game is paused with a zero time scale, shows the video button only
 * while a rewarded video is loaded.
 */
using UnityEngine;

public class MissionFailController : MonoBehaviour 
{
	public GameObject showVideoButton;
	
	void Awake()
	{
		InvokeRepeating ("CheckAds", 0.5f, 0.5f);
	}

	void CheckAds()
	{
		if (Time.timeScale == 0) 
			return;

		showVideoButton.SetActive(Dordevel.DordevelLocator.getPlugin().IsRewardedVideoLoaded);
	}
}
