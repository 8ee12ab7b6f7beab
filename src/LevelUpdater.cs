/*
 * Refreshes one level button in the level menu from AppModel. A locked level shows a lock sprite;
 * an unlocked one shows three star sprites reflecting the stored star count. It runs at Start, and
 * MainMenuController calls UpdateLevel again after a stage is chosen.
 */
using UnityEngine;
using AssemblyCSharp;

public class LevelUpdater : MonoBehaviour {
	public GameObject lockedSprite;
	public GameObject starSprite1;
	public GameObject starSprite2;
	public GameObject starSprite3;
	
	public int level;
	
	// Use this for initialization
	void Start () {
		this.UpdateLevel();
	}
	
	public void UpdateLevel() {
		AppModel appModel = AppModel.GetInstance();
		// Locked levels hide all stars; unlocked levels show three black stars, red up to the
		// stored count.
		if(appModel.IsLevelUnlocked(level)) {
			lockedSprite.SetActive(false);
			int stars = appModel.GetStars(level);
			// All three stars are reset to black first, so a refresh after a lower count leaves no
			// red star from an earlier call.
			starSprite3.SetActive(true);
			starSprite3.GetComponent<tk2dSprite>().spriteId = starSprite3.GetComponent<tk2dSprite>().GetSpriteIdByName("StarBlack");
			starSprite2.SetActive(true);
			starSprite2.GetComponent<tk2dSprite>().spriteId = starSprite2.GetComponent<tk2dSprite>().GetSpriteIdByName("StarBlack");
			starSprite1.SetActive(true);
			starSprite1.GetComponent<tk2dSprite>().spriteId = starSprite1.GetComponent<tk2dSprite>().GetSpriteIdByName("StarBlack");
			// These checks are cumulative, so 3 stars turns all three sprites red.
			if(stars >= 3) {
				starSprite3.SetActive(true);
				starSprite3.GetComponent<tk2dSprite>().spriteId = starSprite3.GetComponent<tk2dSprite>().GetSpriteIdByName("StarRed");
            } 

            if(stars >= 2) {
				starSprite2.SetActive(true);
				starSprite2.GetComponent<tk2dSprite>().spriteId = starSprite2.GetComponent<tk2dSprite>().GetSpriteIdByName("StarRed");
            } 

            if(stars >= 1) {
				starSprite1.SetActive(true);
				starSprite1.GetComponent<tk2dSprite>().spriteId = starSprite1.GetComponent<tk2dSprite>().GetSpriteIdByName("StarRed");
			} 

		} else {
			// The lock is enabled here and disabled above, so a re-used button always follows the
			// current state.
			lockedSprite.SetActive(true);
			starSprite1.SetActive(false);
			starSprite2.SetActive(false);
            starSprite3.SetActive(false);
		}
	}
}
