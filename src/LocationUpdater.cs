/*
 * Fills one stage tile in the location menu with its score and star totals from AppModel, and
 * hides the lock overlay when the stage is unlocked.
 */
using UnityEngine;
using AssemblyCSharp;

public class LocationUpdater : MonoBehaviour {
	public GameObject lockedStage;
	public GameObject scoresText;
	public GameObject starsText;
    public int stageNumber;
	
	// Use this for initialization
	void Start () {
		this.UpdateLocation();
	}
	
	public void UpdateLocation() {
		AppModel appModel = AppModel.GetInstance();
        bool isUnlocked = appModel.IsUnlockedStage(stageNumber);
		
		if(isUnlocked) {
			// The lock is only hidden here, never shown, and the totals update either way.
			lockedStage.SetActive(false);
		} 
        
        scoresText.GetComponent<tk2dTextMesh>().text = appModel.GetScoreForStage(stageNumber).ToString();
        scoresText.GetComponent<tk2dTextMesh>().Commit();
        starsText.GetComponent<tk2dTextMesh>().text = appModel.GetStarsForStage(stageNumber).ToString();
        starsText.GetComponent<tk2dTextMesh>().Commit();
	}
}
