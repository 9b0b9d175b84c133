/*
 * Static helpers: hierarchy searches, sprite-to-texture copying, hex color conversion, a
 * connectivity-check coroutine, screen-size estimates from anchors, number formatting and a timed
 * check against a PlayerPrefs timestamp.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class SFun
{
		public static GameObject getChildGameObject (GameObject fromGameObject, string withName)
		{
				// Includes inactive objects and the root itself; the first name match in traversal
				// order wins, and the result is null if nothing matches.
				Transform[] childs = fromGameObject.transform.GetComponentsInChildren<Transform> (true);
        foreach (Transform c in childs) {
						if (c.gameObject.name == withName)
								return c.gameObject;
				}
				return null;
		}

		public static GameObject getParentGameObject (GameObject fromGameObject, int count)
		{
				Transform parent = fromGameObject.transform.parent;
				// A count of 0 returns the direct parent and 1 the grandparent; each step needs a
				// parent to exist.
				for (int i = 0; i < count; i++) {
						parent = parent.transform.parent;
				}
				return parent.gameObject;
		}
		
		public static Texture2D textureFromSprite (Sprite sprite)
		{
				// Only width is compared: when the sprite covers part of its texture, its pixels
				// are copied into a new texture; otherwise the sprite's own texture is returned.
				if (sprite.rect.width != sprite.texture.width) {
						Texture2D newTexture = new Texture2D ((int)sprite.rect.width, (int)sprite.rect.height);
						Color[] newColors = sprite.texture.GetPixels ((int)sprite.textureRect.x, 
			                     (int)sprite.textureRect.y, 
			                     (int)sprite.textureRect.width, 
			                     (int)sprite.textureRect.height);
						newTexture.SetPixels (newColors);
						newTexture.Apply ();
						return newTexture;
				} else
						return sprite.texture;
		}

		public static string ColorToHex(Color32 color)
		{
			string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
			return hex;
		}
		/// <summary>
		/// Expects at least eight hex digits as RRGGBBAA; ColorToHex gives only six, so alpha
		/// digits must be appended.
		/// </summary>
		public static Color HexToColor(string hex)
		{
			byte r = byte.Parse(hex.Substring(0,2), NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2,2), NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4,2), NumberStyles.HexNumber);
			byte a= byte.Parse(hex.Substring(6,2), NumberStyles.HexNumber);
			return new Color32(r,g,b,a);
		}

		/// <summary>
		/// Must run as a coroutine; the callback gets true when the request finishes without an
		/// error.
		/// </summary>
		public static IEnumerator  checkInternetConnection(Action<bool> action)
		{
				WWW www = new WWW ("http://google.com");

				yield return www;

				if (www.error != null) {
						action (false);
				} else {
						action (true);
				}
				www.Dispose ();
		}

		public static void moveInHierarchy(int delta,GameObject go)
		{
			int curIndex=go.transform.GetSiblingIndex();
			go.transform.SetSiblingIndex(curIndex+delta);
		}

		public static Vector2 getSizeGameObject(GameObject go)
		{
			// Size comes only from the anchor spread times the screen size; sizeDelta and the
			// parent's size are not used.
			return new Vector2(Screen.width *(go.GetComponent<RectTransform>().anchorMax.x-go.GetComponent<RectTransform>().anchorMin.x),
				Screen.height *(go.GetComponent<RectTransform>().anchorMax.y-go.GetComponent<RectTransform>().anchorMin.y));
		}

		public static Vector2 getSizeGameObjectChild(GameObject goParent,GameObject goChild)
		{
			return new Vector2(Screen.width *(goChild.GetComponent<RectTransform>().anchorMax.x-goChild.GetComponent<RectTransform>().anchorMin.x)*(goParent.GetComponent<RectTransform>().anchorMax.x-goParent.GetComponent<RectTransform>().anchorMin.x),
				Screen.height *(goChild.GetComponent<RectTransform>().anchorMax.y-goChild.GetComponent<RectTransform>().anchorMin.y)*(goParent.GetComponent<RectTransform>().anchorMax.y-goParent.GetComponent<RectTransform>().anchorMin.y));
		}
		
		public static void DestroyChildren(Transform root)
		{
				var childs = root.childCount;
				// Destroy is deferred to the end of the frame, so child indices stay valid while
				// looping.
				for (var i = 0; i < childs; i++) {
						UnityEngine.Object.Destroy (root.GetChild (i).gameObject);
				}
		}

		public static string SetPrice (int price)
		{
				string result = price.ToString ();

				// Example: 1500 gives "1.5K", 1234567 gives "1.23M", and 999 stays "999".
				if (price >= 1000000) {
						float tempPrice = price / 1000000f;
						result = Math.Round (tempPrice, 2) + "M";
				} else if (price >= 1000) {
						float tempPrice = price / 1000f;
						result = Math.Round (tempPrice, 2) + "K";
				}

				return result;
		}

		public static string FirstLetterToUpper(string str)
		{
				if (str == null)
						return null;
				
				if (str.Length > 1)
						return char.ToUpper (str [0]) + str.Substring (1);
				
				return str.ToUpper ();
		}

		public static string PriceFormat(int price)
		{
				string tempPrice = price.ToString ();

				int tempPriceLenght = tempPrice.Length;
				string result = "+";
				// i counts the digits left after the current one, so a space follows every third
				// digit from the right: 12345 gives "+12 345 ".
				for (int i = tempPriceLenght-1; i >= 0; i--) {
						result += tempPrice [(tempPriceLenght - i - 1)];
						if (i%3 == 0)
								result += " ";
				}
				return result;
		}

		public static bool checkSelviViaShow()
		{
			DateTime currentTime = System.DateTime.Now;

			// Returns true when no time is stored or when more than five whole minutes have passed
			// since the time stored as a DateTime binary value.
			if(PlayerPrefs.GetString ("selvivia_showtime").Equals (string.Empty))
				return true;
			
			long	temp = System.Convert.ToInt64(PlayerPrefs.GetString ("selvivia_showtime"));
			DateTime showTime = System.DateTime.FromBinary(temp);
			long min = (long)currentTime.Subtract (showTime).TotalMinutes;
			if (min>5)
					return true;
			else
					return false;
	}
}
