using UnityEngine;
using System.Collections;

public class LoadingScript : MonoBehaviour {
  
  // This script keeps track of how many times the load screen has been shown.
	// Use this for initialization
	void Start () {
    // Persists across launches. The first run reads 0 and stores 1.
    int count = PlayerPrefs.GetInt("numLoads", 0);
    count ++;
    PlayerPrefs.SetInt("numLoads",count);
    StartCoroutine(LoadMainGame());
	}
	
	IEnumerator LoadMainGame() {
		// Loads scene 1 in build order, in the background.
		AsyncOperation LoadAsync = Application.LoadLevelAsync(1);
		yield return LoadAsync;
	}
}
