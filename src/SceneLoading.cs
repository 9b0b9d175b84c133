/*
 * On start, loads the mission scene picked by Constants.currentScene asynchronously, filling the
 * loading bar with the operation's progress each frame until the load completes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoading : MonoBehaviour {

	public Image loadingBar;
	
	IEnumerator Start() {
		Debug.Log (Constants.missionScenes[Constants.currentScene] + " " + Constants.currentScene);
		yield return LoadLevelWithProgress(Constants.missionScenes[Constants.currentScene]);
	}

	IEnumerator LoadLevelWithProgress(string level){
		AsyncOperation async = SceneManager.LoadSceneAsync(level);
		while(!async.isDone){
			loadingBar.fillAmount = async.progress;
			yield return null;
		}
	}
}
