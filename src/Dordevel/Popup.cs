/*
 * Builds and displays one shared modal popup with an optional title, text, up to two buttons and a
 * close button. Callers chain PopupBuilder setters after Create and finish with Show, which hands
 * the builder to Popup.Show. Popup.Show stores the builder in a static field, finds or loads the
 * single Popup component, and switches its child elements on or off and fills them. ButtonClick
 * later reads that stored builder to decide whether to hide and which callback to run, so each
 * Show replaces the click rules of the previous popup.
 */
using System;

namespace Dordevel{
using UnityEngine;
using UnityEngine.UI;

	public class PopupBuilder
	{
		/// <summary>
		/// Private, so instances come only from Create. Background closing starts allowed and the
		/// close button starts disabled.
		/// </summary>
		private PopupBuilder()
		{
			text = null;
			title = null;
			button1 = null;
			button2 = null;
			closeButtonEnabled = false;
			canBackgroundClose = true;
		}

		public string text{get; private set;}
		public string title{get; private set;}
		public ButtonInfo button1{get; private set;}
		public ButtonInfo button2{get; private set;}
		/// <summary>
		/// Null until SetCloseButton runs. Its callback runs when the popup is dismissed by the
		/// close button or by a background click.
		/// </summary>
		public ButtonInfo buttonClose{get; private set;}
		public bool closeButtonEnabled{get; private set;}
		public bool canBackgroundClose{get; private set;}
		/// <summary>
		/// Only the first button's display receives this flag; the second button always gets false.
		/// </summary>
		public bool showAdIcon{get; private set;}

		/// <summary>
		/// Each button takes this value color when it is set, until a matching Set…ValueColor call
		/// replaces it.
		/// </summary>
		Color defaultValueColor = new Color(0.341f, 0.212f, 0.149f);

		public static PopupBuilder Create()
		{
			return new PopupBuilder();
		}

		public PopupBuilder SetText(string text)
		{
			this.text = text;
			return this;
		}

		public PopupBuilder SetTitle(string title)
		{
			this.title = title;
			return this;
		}

		/// <summary>
		/// Each call replaces button1 with a new ButtonInfo, so a value color set before this call
		/// is reset to the default.
		/// </summary>
		public PopupBuilder SetFirstButton(string label, Action callback = null, Sprite icon = null, string value = null)
		{
			button1 = new ButtonInfo();
			button1.label = label;
			button1.callback = callback;
			button1.icon = icon;
			button1.value = value;
			button1.valueColor = defaultValueColor;

			return this;
		}

		public PopupBuilder SetAdsIcon(bool isShow = false)
		{
			showAdIcon = isShow;

			return this;
		}

		/// <summary>
		/// Must come after SetFirstButton, because it writes into the ButtonInfo that method
		/// creates; before that, button1 is null.
		/// </summary>
		public PopupBuilder SetFirstButtonValueColor(Color cl)
		{
			button1.valueColor = cl;
			return this;
		}

		public PopupBuilder SetSecondButton(string label, Action callback = null, Sprite icon = null, string value = null)
		{
			button2 = new ButtonInfo();
			button2.label = label;
			button2.callback = callback;
			button2.icon = icon;
			button2.value = value;
			button2.valueColor = defaultValueColor;

			return this;
		}
		
		public PopupBuilder SetSecondButtonValueColor(Color cl)
		{
			button2.valueColor = cl;
			return this;
		}

		/// <summary>
		/// The ButtonInfo is created even when isEnabled is false, so its callback still runs when
		/// a single-button popup is dismissed.
		/// </summary>
		public PopupBuilder SetCloseButton(bool isEnabled = true, Action callback = null)
		{
			closeButtonEnabled = isEnabled;
			buttonClose = new ButtonInfo();
			buttonClose.callback = callback;
			return this;
		}

		public PopupBuilder SetCanBackgroundClose(bool canClose = true)
		{
			canBackgroundClose = canClose;
			return this;
		}

		public void Show()
		{
			Popup.Show (this);
		}

		public class ButtonInfo
		{
			public string label;
			public string value;
			public Sprite icon;
			public Action callback;
			public Color valueColor;
		}
	}

	public class Popup : MonoBehaviour 
	{
		public ButtonWithIcon button1;
		public ButtonWithIcon button2;
		public GameObject panel;
		public GameObject closeButton;
		public Text title;
		public Text text;

		private static Popup instance = null;
		/// <summary>
		/// float.MaxValue means the first button's original x position has not been recorded yet.
		/// GeneratePopup records it once.
		/// </summary>
		private static float origOffset = float.MaxValue;
		/// <summary>
		/// Holds the builder from the most recent Show, so clicks always follow the popup shown
		/// last.
		/// </summary>
		private static PopupBuilder popupBuilder = null;

		/// <summary>
		/// Runs the same lookup as Show so the instance and the button offset are ready, then hides
		/// the shared popup.
		/// </summary>
		void Awake() 
		{
			GeneratePopup ();
			Hide ();
		}

		public static void Show(PopupBuilder popupBuilder)
		{
			Popup.popupBuilder = popupBuilder;
			GeneratePopup ();

			if (popupBuilder.title == null) 
			{
				instance.title.gameObject.SetActive (false);
			} 
			else 
			{
				instance.title.gameObject.SetActive (true);
				instance.title.text = popupBuilder.title;
			}

			if (popupBuilder.text == null) 
			{
				instance.text.gameObject.SetActive (false);
			} 
			else 
			{
				instance.text.gameObject.SetActive (true);
				instance.text.text = popupBuilder.text;
			}

			if (popupBuilder.button1 == null)
			{
				instance.button1.gameObject.SetActive (false);
			} 
			else 
			{
				instance.button1.gameObject.SetActive (true);
				instance.button1.SetText (popupBuilder.button1.label, popupBuilder.button1.valueColor, popupBuilder.button1.icon, popupBuilder.button1.value, popupBuilder.showAdIcon);
			}

			if (popupBuilder.button2 == null)
			{
				// With no second button the close button is always shown, whatever
				// closeButtonEnabled says. The first button is centered by setting its pivot x to
				// 0.5 and placing it at half the panel width; for example, a 600-wide panel puts
				// it at x = 300.
				instance.button2.gameObject.SetActive (false);
				instance.closeButton.gameObject.SetActive(true);
				instance.button1.GetComponent<RectTransform>().pivot = new Vector2(0.5f, instance.button1.GetComponent<RectTransform>().pivot.y);
				instance.button1.GetComponent<RectTransform>().anchoredPosition = new Vector2(instance.panel.GetComponent<RectTransform>().rect.width / 2, 
				                                                                              instance.button1.GetComponent<RectTransform>().anchoredPosition.y);
			} 
			else 
			{
				instance.button2.gameObject.SetActive (true);
				instance.closeButton.gameObject.SetActive(popupBuilder.closeButtonEnabled);
				instance.button2.SetText (popupBuilder.button2.label, popupBuilder.button2.valueColor, popupBuilder.button2.icon, popupBuilder.button2.value, false);
				// With two buttons the first button goes back to a left pivot at origOffset, which
				// undoes the centering left by an earlier single-button popup.
				instance.button1.GetComponent<RectTransform>().pivot = new Vector2(0, instance.button1.GetComponent<RectTransform>().pivot.y);
				instance.button1.GetComponent<RectTransform>().anchoredPosition = new Vector2(origOffset, 
				                                                                              instance.button1.GetComponent<RectTransform>().anchoredPosition.y);
			}

			instance.gameObject.SetActive (true);
		}

		public static bool IsVisible()
		{
			if(instance != null && instance.gameObject.activeSelf)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Checks the scene for an existing Popup before loading the UI/Popup prefab, so only one
		/// is kept. The offset is read before any Show moves the button.
		/// </summary>
		public static void GeneratePopup()
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Popup>();
				if(instance  == null)
				{
					var go = (GameObject)Instantiate(Resources.Load("UI/Popup"));
					instance = go.GetComponent<Popup>();
				}
			}

			if ( origOffset == float.MaxValue )
			{
				origOffset = instance.button1.GetComponent<RectTransform>().anchoredPosition.x;
			}
		}

		/// <summary>
		/// An id of 1 or 2 is one of the two buttons, 3 is the close button, and any other value is
		/// a background click.
		/// </summary>
		public void ButtonClick(int id)
		{
			SoundManager.Play ("click");

			if (id == 1) 
			{
				// A button without a callback does nothing and leaves the popup open. The popup
				// hides before the callback runs, so a popup that the callback shows stays.
				if (popupBuilder.button1 != null && popupBuilder.button1.callback != null)
				{
					Hide ();
					popupBuilder.button1.callback();
				}
			} 
			else if (id == 2) 
			{
				if(popupBuilder.button2 != null && popupBuilder.button2.callback != null)
				{
					Hide ();
					popupBuilder.button2.callback();
				}
			}
			else if (id == 3) // Close button
			{
				// The close button only dismisses when there is a single button or the close
				// button was enabled; otherwise the click does nothing.
				if (popupBuilder.button2 == null || popupBuilder.closeButtonEnabled)
				{
					Hide ();
					if (popupBuilder.buttonClose != null && popupBuilder.buttonClose.callback != null)
					{
						popupBuilder.buttonClose.callback ();
					}
				}
			}
			else			// Background click
			{
				// Background clicks follow the same rule and also need canBackgroundClose. The
				// close callback runs after the popup hides.
				if (popupBuilder.button2 == null || popupBuilder.closeButtonEnabled)
				{
					if (popupBuilder.canBackgroundClose)
					{
						Hide ();
						if (popupBuilder.buttonClose != null && popupBuilder.buttonClose.callback != null)
						{
							popupBuilder.buttonClose.callback ();
						}
					}
				}

			}
		}

		public static void Hide()
		{
			if (instance != null) 
			{
				instance.gameObject.SetActive (false);
			}
		}

	}
}
