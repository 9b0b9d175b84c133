/*
 * Eases an Image fill toward a target amount and can flash the fill color, fading it back to the
 * first color it recorded.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmootSlider : MonoBehaviour
{
		private float targetValue = 1.0f;
		private float speed = 0.1f;
		public Image fill;
		public Color flashColor = Color.white;
		private Color initColor = Color.clear;
		Vector3 step;
		Color tmpColor = Color.white;

		void Update ()
		{
				// Each frame covers 10% of the remaining gap and snaps to the target once within
				// 0.01.
				if (Mathf.Abs (targetValue - fill.fillAmount) > 0.01f) {
						fill.fillAmount += ((targetValue - fill.fillAmount)) * speed;
				} else {
						fill.fillAmount = targetValue;
				}

				if (initColor == Color.clear)
						initColor = fill.GetComponent<Image> ().color;

				if (fill != null)
				if (Mathf.Abs (fill.GetComponent<Image> ().color.r - initColor.r) > 0.01f || Mathf.Abs (fill.GetComponent<Image> ().color.g - initColor.g) > 0.01f || Mathf.Abs (fill.GetComponent<Image> ().color.b - initColor.b) > 0.01f) {
						tmpColor.r += step.x;
						tmpColor.g += step.y;
						tmpColor.b += step.z;

						fill.GetComponent<Image> ().color = tmpColor;

				} else
						fill.GetComponent<Image> ().color = initColor;

		}

		public void MoveSlider (float val, bool withFlash = true)
		{
				if (withFlash)
				if (fill != null)
				if (targetValue != val) {
						if (initColor == Color.clear)
								initColor = fill.GetComponent<Image> ().color;
						// The color returns in about ten Update steps: a red of 0.2 flashed to
						// white goes 1.0, 0.92, and so on until within 0.01, then snaps to the
						// initial color.
						step = new Vector3 (initColor.r - flashColor.r, initColor.g - flashColor.g, initColor.b - flashColor.b) / 10f;

						fill.GetComponent<Image> ().color = flashColor;
						tmpColor = fill.GetComponent<Image> ().color;

				}
				targetValue = val;
		}

		/// <summary>
		/// Jumps to the value without easing or a flash.
		/// </summary>
		public void SetSlider (float val)
		{
				targetValue = val;
				fill.fillAmount = val;

		}
}
