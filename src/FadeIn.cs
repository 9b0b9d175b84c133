/*
 * On enable, sets the Image's alpha to from, then each frame moves it a tenth of the remaining gap
 * toward to, e.g. 0, 0.05, 0.095.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeIn : MonoBehaviour {
	public float from;
	public float to = 0.5f;
	Image image;
	float val;
	
	void OnEnable()
	{
		image = GetComponent<Image>();
		image.color = new Color (image.color.r, image.color.g, image.color.b, from);
		val = from;
	}

		// Update is called once per frame
	void Update () {
		if(Mathf.Abs(from - to)>0.02f){
			val += (to-val)/10;
			image.color = new Color (image.color.r, image.color.g, image.color.b, val);
		}
	}
}
