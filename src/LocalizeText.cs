/*
 * In Awake, sets the sibling Text to the localized string for key text, upper-cased when upper is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour {

    public string text;
    public bool upper = false;

    void Awake () {
        string s = Localizator.s(text);
        if(upper)
            s = s.ToUpper();
        this.GetComponent<Text>().text = s;
    }

}
