/*
 * Lays out a button's caption and an optional icon-plus-value pair, and swaps the button
 * background when an ad marker is shown. SetText is the only entry point. With both an icon and a
 * value, it arranges label, icon and value as one row centred on the button. Otherwise it centres
 * the label alone and hides the other two.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonWithIcon : MonoBehaviour
{
		public Text label;
		public Text value;
		public Image icon;

		public Image adsIcon;
		public Sprite allButton;
		public Sprite adsButton;

		public int paddingBeforeIcon = 15;
		public int paddingAfterIcon = 5;

		/// <summary>
		/// Inside this method the icon and value parameters hide the fields of the same name, so
		/// the fields are reached through this.
		/// </summary>
		public void SetText (string label, Color valueColor, Sprite icon = null, string value = null, bool showAdIcon = false)
		{

				this.label.text = label;

				// Background sprites change only when an ads icon is assigned and the matching
				// sprite is set.
				if (adsIcon!=null) {
						if (showAdIcon) {
								adsIcon.gameObject.SetActive (true);
								if (adsButton != null)
										gameObject.GetComponent<UnityEngine.UI.Image> ().sprite = adsButton;
						} else {
								adsIcon.gameObject.SetActive (false);
								if (allButton != null)
										gameObject.GetComponent<UnityEngine.UI.Image> ().sprite = allButton;
						}
				}

				if (icon == null || value == null) {
						this.label.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
						this.label.alignment = TextAnchor.MiddleCenter;
						this.value.gameObject.SetActive (false);
						this.icon.gameObject.SetActive (false);
				} else {
						float iconWidth = this.icon.GetComponent<RectTransform> ().rect.width;
						this.value.gameObject.SetActive (true);
						this.icon.gameObject.SetActive (true);
						this.value.color = valueColor;
						this.value.text = value;
						this.icon.sprite = icon;

						// Example: icon 30, value text 40, label 100, paddings 15 and 5 give width
						// 75 and contentSize 195; on a 300-wide button textEnd is 52.5 + 100 =
						// 152.5, the icon starts at 167.5 and the value at 202.5.
						float width = iconWidth + paddingAfterIcon + this.value.preferredWidth;

						float labelWidth = this.label.preferredWidth;
						float contentSize = labelWidth + width + paddingBeforeIcon + paddingAfterIcon;

						this.label.alignment = TextAnchor.MiddleRight;
						// A left-middle pivot and anchors make each anchoredPosition.x the
						// distance from the button's left edge to the element's left edge.
						this.label.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0.5f);
						this.label.GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 0.5f);
						this.label.GetComponent<RectTransform> ().anchorMax = new Vector2 (0, 0.5f);

						this.icon.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0.5f);
						this.icon.GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 0.5f);
						this.icon.GetComponent<RectTransform> ().anchorMax = new Vector2 (0, 0.5f);

						this.value.alignment = TextAnchor.MiddleLeft;
						this.value.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0.5f);
						this.value.GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 0.5f);
						this.value.GetComponent<RectTransform> ().anchorMax = new Vector2 (0, 0.5f);

						// The content is centred on the button: the label's text ends where the
						// padding before the icon begins, and the value follows the icon.
						float textEnd = (GetComponent<RectTransform> ().rect.width - contentSize) / 2 + labelWidth;
						this.label.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (textEnd - this.label.GetComponent<RectTransform> ().rect.width, this.label.GetComponent<RectTransform> ().anchoredPosition.y);
						this.icon.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (textEnd + paddingBeforeIcon, this.icon.GetComponent<RectTransform> ().anchoredPosition.y);
						this.value.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (textEnd + paddingBeforeIcon + iconWidth + paddingAfterIcon, this.value.GetComponent<RectTransform> ().anchoredPosition.y);
				}
		}
}
