/*
 * Waits for GBNHZinit to call back, then writes LANRIDORCloud data to file and loads scene index
 * 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingManager : MonoBehaviour {
	private void Awake () {
		GBNHZinit.AddOnLoadListener (OnAdsLoaded);
	}

	private void OnAdsLoaded (bool check) {
		LANRIDORCloud.WriteAllToFile ();
		SceneManager.LoadScene (1);
	}

	private void OnDestroy () {
		GBNHZinit.RemoveOnLoadListener (OnAdsLoaded);
	}
}
