/*
 * Types a message into the attached Text at one character every letterPause seconds. Every third
 * character plays a random typewriter sound, unless this object is tagged Nosound. StartText stops
 * any run in progress, clears the text and starts a fresh coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AutoText : MonoBehaviour
{
    private IEnumerator TypeTextCor;
    public Text headText;

    private string message;
    private Text textComp;
    public float letterPause = 0.05f;
    private string[] typeWrite = new string[] { "typewrite1", "typewrite2", "typewrite3" };
    private int soundIndex;

    private IEnumerator TypeText()
    {
        foreach (char letter in message.ToCharArray())
        {
            textComp.text += letter;

            if(textComp.text.Length % 3 == 0 && this.gameObject.tag.Equals("Nosound") == false)
            {
                soundIndex = Random.Range(0, typeWrite.Length);
                Dordevel.SoundManager.Play(typeWrite[soundIndex]);
            }

            yield return new WaitForSeconds(letterPause);
        }
    }

    public void StartText(string text)
    {
        if (TypeTextCor != null)
            StopCoroutine(TypeTextCor);
        textComp = this.GetComponent<Text>();
        textComp.text = string.Empty;
        // The header is prepended in a fully transparent colour, so the typed message begins after
        // invisible space that is as wide as the header.
        if (headText != null)
            textComp.text = "<color=#ffffff00>" + headText.text + "  </color>";
        message = text;
        TypeTextCor = TypeText();
        StartCoroutine(TypeTextCor);
    }
}
