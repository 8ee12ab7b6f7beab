using UnityEngine;

public class LoadingController : MonoBehaviour {
	private bool isLoaded;
	
	// Use this for initialization
	void Start () {
		// Low priority keeps the loading scene responsive while the target scene loads in the
		// background.
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		isLoaded = false;
    }
	
	// Update is called once per frame
	void Update () {
		// The flag ensures the async load starts only once, on the first frame.
		if(!isLoaded) {
			Application.LoadLevelAsync(PlayerPrefs.GetString("sceneName"));
			isLoaded = true;
		}
	}
}
