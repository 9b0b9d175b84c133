/*
 * Drives a test screen for the ad plugin: public button handlers forward to the plugin returned by
 * DordevelLocator and write each outcome into textField. Start hooks interstitial closes before
 * initialising the plugin, and OnDestroy unhooks them.
 */
using UnityEngine;

public class EvvovioAdsController : MonoBehaviour
{
    #region Editor variables
    public UnityEngine.UI.Text textField;
    public UnityEngine.UI.Text buttonText;
    public UnityEngine.UI.Image image;
    #endregion

    /// <summary>
    /// Null until the plugin delivers a button through LoadButton; after that, LoadButton runs the
    /// button's action instead of loading again.
    /// </summary>
    private Dordevel.DordevelButton _button;

    #region Unity methods
    private void Start()
    {
        // Subscribes before Init so a close raised during initialisation is not missed; the
        // handler is removed when this screen is destroyed.
        Dordevel.DordevelLocator.getPlugin().OnInterstitialAdClosed += DordevelAds_AdClosed;
        Dordevel.DordevelLocator.getPlugin().Init();
    }

    private void OnDestroy()
    {
        // Only a plugin that still exists is asked, so none is made while the game closes.
        if (FindObjectOfType<Dordevel.DordevelPlugin>() != null)
            Dordevel.DordevelLocator.getPlugin().OnInterstitialAdClosed -= DordevelAds_AdClosed;
    }
    #endregion

    #region Callback methods
    /// <summary>
    /// The sprite covers the whole texture with its pivot at the centre; without a texture the
    /// image is left as it was.
    /// </summary>
    private void EvvovioAds_ButtonLoaded(Dordevel.DordevelButton button)
    {
        _button = button;
        textField.text = _button.Text;
        var tex = _button.Texture;
        if (tex != null)
        {
            var sprite = Sprite.Create(tex,
                                       new Rect(0, 0, tex.width, tex.height),
                                       new Vector2(0.5f, 0.5f));
            image.sprite = sprite;
        }
        buttonText.text = "Run";
    }

    private void DordevelAds_AdClosed()
    {
        textField.text = "AdClosed";
    }
    #endregion

    #region Button callbacks
    public void ShowAd()
    {
        Dordevel.DordevelLocator.getPlugin().ShowInterstitial();
    }

    /// <summary>
    /// Static, so the state outlives a scene reload; it starts true, so the first press hides the
    /// banner.
    /// </summary>
    static bool _isBannerShown = true;
    public void ToggleBanned()
    {
        _isBannerShown = !_isBannerShown;
        if (_isBannerShown)
        {
            Dordevel.DordevelLocator.getPlugin().ShowBanner();
        }
        else
        {
            Dordevel.DordevelLocator.getPlugin().HideBanner();
        }
        textField.text = "Banner: " + _isBannerShown;
    }

    public void LoadButton()
    {
        if (_button != null)
        {
            _button.Action.Invoke();
        }
        else
        {
            Dordevel.DordevelLocator.getPlugin().LoadButton(EvvovioAds_ButtonLoaded);
        }
    }

    public void ShowUnity ()
    {
        // Writes the reward result, true or false, to the text field when the plugin reports it.
        Dordevel.DordevelLocator.getPlugin().ShowRewardedVideoAd((result) =>
        {
            Debug.Log("Rewarded ads rewarded result: " + result);
            textField.text = "Rewarded: " + result;
        });
    }

    /// <summary>
    /// Calls each SendEvent overload once, from one to five string arguments.
    /// </summary>
    public void SendEvent()
    {
        Dordevel.DordevelLocator.getPlugin().SendEvent("test1");
        Dordevel.DordevelLocator.getPlugin().SendEvent("test1", "test2");
        Dordevel.DordevelLocator.getPlugin().SendEvent("test1", "test2", "test3");
        Dordevel.DordevelLocator.getPlugin().SendEvent("test1", "test2", "test3", "test4");
        Dordevel.DordevelLocator.getPlugin().SendEvent("test1", "test2", "test3", "test4", "test5");
        textField.text = "Events sent";
    }

    public void LoadScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("DordevelAdsTestScene2");
    }
    #endregion
}
