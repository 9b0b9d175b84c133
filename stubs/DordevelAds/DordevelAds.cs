// Stand-in for the client of the maker's own ad network (Dordevel.DordevelAds, DordevelButton), whose SDK and server
// can't be had. Init loads an ad at once (none when LoadFails is set); ShowAd shows it and, with no screen, it closes
// right after (OnAdClosed), then the next ad loads, as the wrapper never asks for one; LoadButton hands the callback
// the network's cross-promotion button (Text = ButtonText, a blank texture, an Action counted in ButtonClicks);
// SendEvent records its values in Events. Shown, ButtonClicks and Events are for the host and tests.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
    public class DordevelButton
    {
        public string Text;
        public Texture2D Texture;
        public Action Action;
    }

    public class DordevelAds : MonoBehaviour
    {
        public static bool LoadFails;
        public static string ButtonText = "Dordevel Ads";
        public static int Shown;
        public static int ButtonClicks;
        public static readonly List<string[]> Events = new List<string[]>();
        public event Action OnAdClosed;
        public bool isAdReady { get; private set; }

        public void Init()
        {
            isAdReady = !LoadFails;
        }

        public void ShowAd()
        {
            if (!isAdReady)
                return;
            isAdReady = false;
            Shown++;
            if (OnAdClosed != null)
                OnAdClosed();
            Init();
        }

        public void LoadButton(Action<DordevelButton> onButtonLoaded)
        {
            onButtonLoaded(new DordevelButton { Text = ButtonText, Texture = new Texture2D(64, 64), Action = () => ButtonClicks++ });
        }

        public void SendEvent(params string[] values)
        {
            Events.Add(values);
        }
    }
}
