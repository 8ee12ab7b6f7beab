/*
 * Drives the three menu pages (main, location choice, level choice), each with its own camera and
 * button group. A page switch swaps the enabled cameras and moves every button group to a far-off
 * hidden position. It then moves the wanted group back to the spot InitButtons saved, while
 * currentScene records the page so Escape can go back one step or quit. Start also sets up sound,
 * the shared background music object and the saved model, then reopens the sub-menu that
 * Loader.currentScene names.
 */
using UnityEngine;
using AssemblyCSharp;

public class MainMenuController : MonoBehaviour 
{
    private const int MAIN = 0;
    private const int LOCATION = 1;
    private const int LEVEL = 2;

	public Camera mainMenuCamera = null;
	public Camera chooseLocationCamera = null;
	public Camera chooseLevelCamera = null;
	
	public GameObject mainMenuButtons = null;
	public GameObject chooseLocationButtons = null;
	public GameObject chooseLevelButtons = null;
	
	private Vector3 mainMenuButtonsPosition;
	private Vector3 chooseLocationButtonsPosition;
	private Vector3 chooseLevelButtonsPosition;
	
	private Vector3 hideButtonsPosition;
	
	private tk2dButton soundButton;
	private tk2dSprite soundSprite;
        
    public GameObject backgroundSoundPrefab;
    /// <summary>
    /// Static, so it survives scene reloads and the background sound object is created only once
    /// per run.
    /// </summary>
    private static bool createBackgroundSound = false;

    int currentScene = 0;
	
	// Use this for initialization
	void Start () {            
		FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY");
		// InitButtons must run before HideButtons, since it saves the groups' scene positions
		// before they are moved away.
		InitButtons();
		
		HideButtons();		
		mainMenuButtons.transform.position = mainMenuButtonsPosition;

		soundButton = GameObject.Find("Sound").GetComponent<tk2dButton>();
		soundSprite = GameObject.Find("Sound").GetComponent<tk2dSprite>();
		UpdateSoundButton();

        if(!createBackgroundSound) {
            GameObject backgroundSound = (GameObject) GameObject.Instantiate(this.backgroundSoundPrefab);
            // The object is kept across scene loads, which is why the static flag prevents a
            // second copy.
            DontDestroyOnLoad(backgroundSound);
            createBackgroundSound = true;
        }
        // Looked up by the name Unity gives a prefab instance, so it is found even on visits where
        // this scene did not create it.
        BackgroundSoundController controller = GameObject.Find("BackgroundSound(Clone)").GetComponent<BackgroundSoundController>();
        controller.PlayMainSound();

		AppModel.GetInstance().Load();
		
		string current = Loader.currentScene;
		currentScene = MainMenuController.MAIN;
		if(current != null) {
            if(current.Equals(Loader.SCENE_MAIN_MENU_LEVEL)) {
                // When the previous Loader call named the level menu, the current stage's level
                // list reopens; OnLocation takes one-based numbers, hence the +1.
                OnLocation(AppModel.GetInstance().GetCurrentStage() + 1);
            } else if(current.Equals(Loader.SCENE_MAIN_MENU_LOCATION)) {
            	OnPlay();
            }
        }
	}
	
	private void InitButtons() {
		mainMenuButtonsPosition = mainMenuButtons.transform.position;
		chooseLocationButtonsPosition = chooseLocationButtons.transform.position;
		chooseLevelButtonsPosition = chooseLevelButtons.transform.position;

		// A far-off position used to hide a button group without deactivating it.
		hideButtonsPosition = new Vector3(-10000.0f, -10000.0f, -10000.0f);
	}
	
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
            switch(currentScene) {
                case MainMenuController.MAIN:
                    Application.Quit();
                    break;
                case MainMenuController.LOCATION:
                    OnBackMain();
                    break;
                case MainMenuController.LEVEL:
                    OnBackChooseLocation();
                    break;
            }
		}
	}

    private void OnPlay()
	{
		mainMenuCamera.enabled = false;
		chooseLocationCamera.enabled = true;
		
		HideButtons();
		chooseLocationButtons.transform.position = chooseLocationButtonsPosition;
        currentScene = MainMenuController.LOCATION;
	}

    private void OnSound()
	{
		if(AppModel.GetInstance().IsPlaySound()) {
			AppModel.GetInstance().PlaySound(false);
		} else {
			AppModel.GetInstance().PlaySound(true);
		}

		UpdateSoundButton();
	}

    private void UpdateSoundButton()
	{
		if(AppModel.GetInstance().IsPlaySound()){
            AudioListener.volume = 1.0f;
			soundButton.ChangeStateSprite("ButtonSoundOn", "ButtonSoundOn", "ButtonSoundOn");
			soundSprite.spriteId = soundSprite.GetSpriteIdByName("ButtonSoundOn");
		} else {
            AudioListener.volume = 0;
            soundButton.ChangeStateSprite("ButtonSoundOff", "ButtonSoundOff", "ButtonSoundOff");
			soundSprite.spriteId = soundSprite.GetSpriteIdByName("ButtonSoundOff");
		}
	}
	
	private void OnLocation(int index)
	{
        // Index 6 opens an external web page instead of a stage. Other indexes are one-based stage
        // numbers, and a locked stage does nothing.
        if(index == 6) {
            Application.OpenURL("http://www.sample-studio.example");
        } else
            if(AppModel.GetInstance().IsUnlockedStage(index - 1))
        {
            chooseLocationCamera.enabled = false;
            chooseLevelCamera.enabled = true;

            AppModel.GetInstance().SetCurrentStage(index - 1);
            // SetCurrentStage comes before UpdateLevelButton, so every LevelUpdater refreshes
            // after the new stage is stored.
            UpdateLevelButton();

            HideButtons();
            chooseLevelButtons.transform.position = chooseLevelButtonsPosition;
            currentScene = MainMenuController.LEVEL;
        }
	}

    private void UpdateCurrentLocation()
    {
        GameObject swipeControlObj = GameObject.Find("SwipeControl");
        // Keeps the swipe control on the stage last chosen when coming back from the level list.
        swipeControlObj.GetComponent<SwipeControl>().currentValue = AppModel.GetInstance().GetCurrentStage();
    }

	private void UpdateLevelButton() {
		// Only direct children carrying a LevelUpdater are refreshed; other children are skipped.
		for(int i = 0; i < chooseLevelButtons.transform.childCount; i++) {
			LevelUpdater levelUpdater = chooseLevelButtons.transform.GetChild(i).gameObject.GetComponent<LevelUpdater>();
			if(levelUpdater != null) {
				levelUpdater.UpdateLevel();
			}
		}
	}
	
	private void OnBackMain()
	{
		chooseLocationCamera.enabled = false;
		mainMenuCamera.enabled = true;

        currentScene = MainMenuController.MAIN;
        
		HideButtons();
		mainMenuButtons.transform.position = mainMenuButtonsPosition;
	}
	
	private void OnBackChooseLocation()
	{
		chooseLevelCamera.enabled = false;
		chooseLocationCamera.enabled = true;
        
        this.UpdateCurrentLocation();

        currentScene = MainMenuController.LOCATION;

		HideButtons();
		chooseLocationButtons.transform.position = chooseLocationButtonsPosition;
	}
	
	private void OnLevel(int index)
	{
		// Levels are one-based here too. A locked level is ignored; an unlocked one becomes
		// current and the game scene loads through Loader.
		if(AppModel.GetInstance().IsLevelUnlocked(index - 1)) {
			AppModel.GetInstance().SetCurrentLevel(index - 1);
			Loader.Load(Loader.SCENE_GAME);
		}
	}

	private void HideButtons()
	{
		mainMenuButtons.transform.position = hideButtonsPosition;
		chooseLocationButtons.transform.position = hideButtonsPosition;
		chooseLevelButtons.transform.position = hideButtonsPosition;
	}

}
