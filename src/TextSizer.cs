/*
 * Every OnGUI call sets the width to character count × 0.6220096 × font size, e.g. 10 characters
 * at size 20 give about 124.4.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSizer : MonoBehaviour
{
		private Text _textField;
		private RectTransform _textRectTransform;
		private float _deltaSize = 0.6220096f;

		void Start ()
		{
				_textField = GetComponent<Text> ();
				_textRectTransform = GetComponent<RectTransform> ();
		}

		void OnGUI ()
		{
				_textRectTransform.sizeDelta = new Vector2 (_textField.text.Length * _deltaSize * _textField.fontSize, _textRectTransform.sizeDelta.y);
		}
}
