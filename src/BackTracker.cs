/*
 * On Escape key release, raises the static OnBackClick event, then sends OnBackClick to this
 * GameObject's components.
 */
using UnityEngine;

public class BackTracker : MonoBehaviour
{

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (OnBackClick != null)
            {
                OnBackClick();
            }
            SendMessage("OnBackClick");

        }
    }

    public static event System.Action OnBackClick;
}
