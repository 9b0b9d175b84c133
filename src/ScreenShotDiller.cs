/*
 * OnBackClick hides the listed objects. The next Update saves screen_N.png and advances N, and the
 * Update after that shows the objects again, so they stay hidden for the capture.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenShotDiller : MonoBehaviour
{
		public GameObject[] OffOnScreenshot;
		public int ScreenShotNum;

		private bool _makeScreen;
		private bool _srceenComplete;

		public void OnBackClick ()
		{
				_makeScreen = true;
				foreach (GameObject go in OffOnScreenshot) {
						go.SetActive (false);
				}
		}

		void Update ()
		{
				if (_makeScreen) {
						Application.CaptureScreenshot ("screen_" + ScreenShotNum + ".png");
						ScreenShotNum++;
						_makeScreen = false;
						_srceenComplete = true;
				} else if (_srceenComplete) {
						foreach (GameObject go in OffOnScreenshot) {
								go.SetActive (true);
						}
						_srceenComplete = false;
				}
		}
}
