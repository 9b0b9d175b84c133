/*
 * Loads the ads test scene on the frame the Escape key goes down.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackPressed : MonoBehaviour
{

    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("DordevelAdsTestScene");
        }
    }
}
