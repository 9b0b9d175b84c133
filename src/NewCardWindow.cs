/*
 * Displays a newly gained card and pauses the game while it is open. Show finds or loads the
 * single window, sets the card sprite and name, resets the image to StartAngle and sets timeScale
 * to 0. Update turns the image using unscaled time, so it keeps moving during the pause. Hide
 * restores timeScale to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class NewCardWindow : MonoBehaviour 
{
	//-------------------------------------------------------------
	#region Public vars
	public Image CardImage;
	public Text HeadText;
	public Text CardName;

	public Vector3 StartAngle;
	public Vector3 EndAngle;
	public Vector3 BaseRotateSpeed;
	#endregion

	//-------------------------------------------------------------
	#region Private vars
	//-------------------------
	private Vector3 _rotateSpeed;
	//-------------------------
	private static NewCardWindow instance = null;
	#endregion

	//-------------------------------------------------------------
	#region API
	//--------------------------------------------------------
	public static void Show(KeyValuePair<int, int> cardParams)
	{
		if (instance == null)
			GenerateWindow();

		// The key is made zero-based by subtracting one before the lookup; the value is passed
		// unchanged.
		instance.CardImage.sprite = CardsList.GetCardSprite(cardParams.Key - 1, cardParams.Value);
		instance.CardName.text = CardsList.GetCardName(cardParams.Key - 1, cardParams.Value);
		instance.CardImage.transform.localEulerAngles = instance.StartAngle;
		instance._rotateSpeed = instance.BaseRotateSpeed;
		instance.gameObject.SetActive(true);

		Time.timeScale = 0;
	}
	//--------------------------------------------------------
	#endregion

	//-------------------------------------------------------------
	#region Main
	//--------------------------------------------------------
	void Update()
	{
		var delta = _rotateSpeed * Time.unscaledDeltaTime;
		var rotation = CardImage.transform.localEulerAngles.y;
		// The Euler y angle comes back in the 0–360 range. Mapping values above 180 to negatives
		// keeps the fraction below continuous near zero.
		if (rotation > 180)
			rotation -= 360;

		// Speed scales with the fraction of the y turn still left before EndAngle, so the turn
		// slows as it nears the end. For example, with start 0 and end 180, speed at 90 degrees is
		// half of BaseRotateSpeed. The new speed applies from the next frame.
		_rotateSpeed = BaseRotateSpeed * (EndAngle.y - rotation) / (EndAngle.y - StartAngle.y);
		CardImage.transform.localEulerAngles += delta;
	}
	//--------------------------------------------------------
	static void GenerateWindow()
	{
		instance = FindObjectOfType<NewCardWindow>();
		if(instance == null)
		{
			var go = (GameObject)Instantiate(Resources.Load("UI/NewCardWindow"));
			instance = go.GetComponent<NewCardWindow>();
		}
	}
	//--------------------------------------------------------
	public void Hide()
	{
		gameObject.SetActive(false);
		Time.timeScale = 1;
	}
	//--------------------------------------------------------
	public void Init()
	{
		// Registers this component as the shared window and hides it, so Show skips the scene
		// lookup.
		instance = this;
		gameObject.SetActive(false);
	}
	//--------------------------------------------------------
	#endregion
}
