/*
 * On start, loads the scene named UI asynchronously and mirrors the load progress in the loading
 * bar's fill each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartSceneLoading : MonoBehaviour {

public Image loadingBar;

	IEnumerator Start() {
		yield return LoadLevelWithProgress("UI");
	}
	
	IEnumerator LoadLevelWithProgress(string level){
		AsyncOperation async = SceneManager.LoadSceneAsync(level);
		while(!async.isDone){
			loadingBar.fillAmount = async.progress;
			yield return null;
		}
	}
}
