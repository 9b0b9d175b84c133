/*
 * Tints a button and all its child texts and images while a pointer is held on it, and restores
 * the colors cached in Start on release.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TouchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
		{
		private Image ButtonImage;
		private Color OrigButtonColor;
		private Color PressedButtonColor;

		private List<Text> ChildText = new List<Text> ();
		/// <summary>
		/// These lists are filled in step, so index i of each color list belongs to ChildText or
		/// ChildImage i.
		/// </summary>
		private List<Color> OrigTextColor = new List<Color> ();
		private List<Color> PressedTextColor = new List<Color> ();

		private List<Image> ChildImage = new List<Image> ();
		private List<Color> OrigImageColor = new List<Color> ();
		private List<Color> PressedImageColor = new List<Color> ();

		void Start ()
		{
		// GetComponentsInChildren also returns components on this object, so the button's own
		// Image is in ChildImage too.
		foreach (Text txt in GetComponentsInChildren<Text>()) {
				ChildText.Add (txt.GetComponent<Text> ());
				OrigTextColor.Add (txt.color);
				// Keeps the text's RGB and sets alpha to hex 80, which is 128 of 255.
				PressedTextColor.Add (SFun.HexToColor (SFun.ColorToHex (txt.color).Substring (0, 6) + "80"));
		}
		foreach (Image img in GetComponentsInChildren<Image>()) {
				ChildImage.Add (img.GetComponent<Image> ());
				OrigImageColor.Add (img.color);
				PressedImageColor.Add (SFun.HexToColor ("9F9F9FFF"));
		}

				ButtonImage = GetComponent<Image> ();
				OrigButtonColor = ButtonImage.color;
				PressedButtonColor = SFun.HexToColor ("9F9F9FFF");


		}
		
		public void OnPointerDown (PointerEventData data)
		{
				for (int i=0; i<ChildText.Count; i++)
						ChildText [i].color = PressedTextColor [i];

								
				for (int i=0; i<ChildImage.Count; i++)
						ChildImage [i].color = PressedImageColor [i];

				ButtonImage.color = PressedButtonColor;
		}

		public void OnPointerUp (PointerEventData data)
		{
				// Colors set on children after Start are replaced by the cached ones on release.
				for (int i=0; i<ChildText.Count; i++)
						ChildText [i].color = OrigTextColor [i];
				
				for (int i=0; i<ChildImage.Count; i++)
						ChildImage [i].color = OrigImageColor [i];
						
				ButtonImage.color = OrigButtonColor;
		}
}
