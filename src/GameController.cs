/*
 * Runs a level's screen flow: one overlay camera and its button group are shown at a time, button
 * delegates handle pause, reload, next level, sound and menu, and drag and pinch input scroll and
 * zoom the scene. Game state lives in the static currentState and nextState. When nextState holds
 * eClearLevel or eFaildLevel, Update promotes it once and builds the matching result screen. Pause
 * is kept in the "pause" preference; while it is 1, Update ignores everything except Escape.
 */
using UnityEngine;
using AssemblyCSharp;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Only eClearLevel and eFaildLevel pick a result screen here, and input is handled only in
	/// eFree, eMoveToSlingshot and eSlingshotOff.
	/// </summary>
	public enum GameState {
		eFree,
		eMoveToSlingshot,
		eSlingshotOff,
		eSlingshotOn,
		eShot,
		eCameraBack,
		ePostGame,
		
		eClearLevel,
		eFaildLevel
	};
	
	/// <summary>
	/// The current gesture: a one-finger drag scrolls, a pinch scales, and OnTouchEnded returns to
	/// none.
	/// </summary>
	const int TOUCH_NONE = -1;
	const int TOUCH_MOVE = 0;
	const int TOUCH_SCALE = 1;

	/// <summary>
	/// Static, so these are read and written through the class rather than an instance; Start and
	/// the reload handlers reset them.
	/// </summary>
	public static GameState currentState;
	public static GameState nextState;
	
	public Camera gameCamera;
	public Camera levelClearedCamera;
	public Camera levelFailedCamera;
	public Camera levelLoadingCamera;
	public Camera pauseCamera;
	public Camera UICamera;

	public GameObject levelClearedButtons;
	public GameObject levelFailedButtons;
	public GameObject pauseButtons;
	public GameObject UIButtons;
	
	public GameObject clearHighScore;
	public GameObject clearScore;
	public GameObject[] clearStars;
	
	public GameObject failedHightScore;
	
	/// <summary>
	/// A button group is hidden by moving it to hideButtonsPosition, far off screen. It is shown
	/// again by restoring the position captured in InitButtons.
	/// </summary>
	Vector3 levelClearedButtonsPosition;
	Vector3 levelFailedButtonsPosition;
	Vector3 pauseButtonsPosition;
	Vector3 UIButtonsPosition;
	Vector3 hideButtonsPosition;
	
	GameObject mainGameObject;
	SceneScale sceneScale;
	GameObject backgroundParallax;
	SceneMove sceneMove;
	
	int touchType;
	float lastPressedX;
	
	tk2dButton soundButton;
	tk2dSprite soundSprite;
	
	public static bool playStartSounds;
	
	void Start ()
	{
		// InitButtons must run first, because ShowUICamera hides groups with hideButtonsPosition
		// and restores the saved UI position.
		InitButtons();
		ShowUICamera();
		
		// InitBackground parents the background under this object, so the lookup has to happen
		// first.
		mainGameObject = GameObject.Find("Game");
		sceneScale = mainGameObject.GetComponent<SceneScale>();
		
		var SoundObject = GameObject.Find("Sound");
		soundButton = SoundObject.GetComponent<tk2dButton>();
		soundSprite = SoundObject.GetComponent<tk2dSprite>();
		
		InitBackground();
		
		touchType = TOUCH_NONE;
		
		// Clears a pause flag left stored in preferences; otherwise Update would return early from
		// the first frame.
		PlayerPrefs.SetInt("pause", 0);
		
		playStartSounds = true;
		
		GameController.currentState = GameState.eMoveToSlingshot;
		GameController.nextState = GameState.eFree;
	}
	
	void InitBackground()
	{
		// AppModel stages are zero-based, so stage 0 maps to case 1; a stage outside 1 to 5 leaves
		// the background colour unchanged.
		int currentStage = AppModel.GetInstance().GetCurrentStage() + 1;
		switch(currentStage)
		{
		case 1:
			Camera.mainCamera.backgroundColor = new Color(0.64453125f, 0.86328125f, 0.9453125f, 1.0f);//164, 220, 241
			break;
		case 2:
			Camera.mainCamera.backgroundColor = new Color(0.8515625f, 0.87890625f, 0.28515625f, 1.0f);//217, 224, 73
			break;
		case 3:
			Camera.mainCamera.backgroundColor = new Color(0.98046875f, 0.96875f, 0.72265625f, 1.0f);///250, 248, 185
			break;
		case 4:
			Camera.mainCamera.backgroundColor = new Color(0.0078125f, 0.01953125f, 0.01953125f, 1.0f);
			break;
		case 5:
			Camera.mainCamera.backgroundColor = new Color(0.3359375f, 0.7734375f, 0.9453125f, 1.0f);//86, 197, 241
			break;
		}
		
		var storedResolution = PlayerPrefs.GetString("deviceResolution");
		var deviceResolution = string.Empty;
		// Any stored value other than "@1x" selects the "@4x" prefab. Example: stage 2 at "@1x"
		// loads Prefab/Background/Background2/Background.
		if (!storedResolution.Equals("@1x"))
		{
			deviceResolution = "@4x";
		}
		var backgroundObject = Resources.Load("Prefab/Background/Background" + currentStage.ToString() + "/Background" + deviceResolution) as GameObject;
		// The instance sits at the Game object's local origin, and its SceneMove component is what
		// drags scroll.
		backgroundParallax = Instantiate(backgroundObject, new Vector3(0,0,0), Quaternion.identity) as GameObject;
		backgroundParallax.transform.parent =  mainGameObject.transform;
		backgroundParallax.transform.localPosition = new Vector3(0,0,0);
		
		sceneMove = backgroundParallax.GetComponent<SceneMove>();
	}
	
	void InitButtons()
	{		
		levelClearedButtonsPosition = levelClearedButtons.transform.position;
		levelFailedButtonsPosition = levelFailedButtons.transform.position;
		pauseButtonsPosition = pauseButtons.transform.position;
		UIButtonsPosition = UIButtons.transform.position;
		
		hideButtonsPosition = new Vector3(-10000, -10000, -10000);
	}
	
	/// <summary>
	/// Each Show method calls HideCamera first, so among the five overlay cameras only the chosen
	/// one stays enabled.
	/// </summary>
	public void ShowUICamera()
	{
		HideCamera();
		
		UICamera.enabled = true;
		UIButtons.transform.position = UIButtonsPosition;
	}
	
	void ShowLevelClearedCamera()
	{
		HideCamera();
		
		levelClearedCamera.enabled = true;
		levelClearedButtons.transform.position = levelClearedButtonsPosition;
		
		var backgroundSound = GameObject.Find("BackgroundSound(Clone)").GetComponent<BackgroundSoundController>();
		backgroundSound.PlayClearLevelSound();
		
		var slingshot = GameObject.Find("Slingshot").GetComponent<SlingshotController>();
		
		var scoreController = gameObject.GetComponent<ScoreController>();
		// Stars come from the unused and total unit counts. The loop colours the first 'stars'
		// entries red and the rest black, so 2 gives red, red, black; clearStars needs at least
		// three entries.
		int stars = scoreController.CalculateStars(slingshot.GetUnusesUnitCount(),slingshot.GetUnitForLevel());
		
		clearHighScore.GetComponent<tk2dTextMesh>().text = scoreController.GetHighscore().ToString();
		clearHighScore.GetComponent<tk2dTextMesh>().Commit();
		clearScore.GetComponent<tk2dTextMesh>().text = scoreController.GetScores().ToString();
		clearScore.GetComponent<tk2dTextMesh>().Commit();
		for (int i = 0; i < 3; i++)
		{
			if (i < stars)
			{
				clearStars[i].GetComponent<tk2dSprite>().spriteId = clearStars[i].GetComponent<tk2dSprite>().GetSpriteIdByName("StarRed");
			}
			else
			{
				clearStars[i].GetComponent<tk2dSprite>().spriteId = clearStars[i].GetComponent<tk2dSprite>().GetSpriteIdByName("StarBlack");
			}
		}
		
		// Update has already asked AppModel to unlock the next level, so this save keeps that
		// unlock along with the high score.
		scoreController.SaveHighScore();
		AppModel.GetInstance().Save();
	}
	
	void ShowLevelFailedCamera()
	{
		HideCamera();
		
		levelFailedCamera.enabled = true;
		levelFailedButtons.transform.position = levelFailedButtonsPosition;
		
		var backgroundSound = GameObject.Find("BackgroundSound(Clone)").GetComponent<BackgroundSoundController>();
		backgroundSound.PlayFaildLevelSound();
		
		failedHightScore.GetComponent<tk2dTextMesh>().text = AppModel.GetInstance().GetScore().ToString();
		failedHightScore.GetComponent<tk2dTextMesh>().Commit();
	}
	
	void ShowLevelLoadingCamera()
	{
		HideCamera();
		
		levelLoadingCamera.enabled = true;
	}
	
	void ShowPauseCamera()
	{
		HideCamera();

		pauseCamera.enabled = true;
		pauseButtons.transform.position = pauseButtonsPosition;
	}
	
	void HideCamera()
	{
		// The game camera is never disabled here, so the level stays visible under each overlay.
		HideButtons();
		
		levelClearedCamera.enabled = false;
		levelFailedCamera.enabled = false;
		levelLoadingCamera.enabled = false;
		pauseCamera.enabled = false;
		UICamera.enabled = false;
	}
	
	void HideButtons()
	{
		levelClearedButtons.transform.position = hideButtonsPosition;
		levelFailedButtons.transform.position = hideButtonsPosition;
		pauseButtons.transform.position = hideButtonsPosition;
		UIButtons.transform.position = hideButtonsPosition;
	}
	
	//delegates
	void OnPause()
	{
		ShowPauseCamera();
		
		UpdateSoundButton();
		
		// While this flag is 1, Update skips state handling and input.
		PlayerPrefs.SetInt("pause", 1);
	}
	void OnNextLevel()
	{
		// The stage ends when the current level index plus one is a multiple of LEVEL_COUNT. If
		// that stage is the last one, control returns to the main menu; otherwise the stage
		// advances before the next level is selected.
		if ((AppModel.GetInstance().GetCurrentLevel()+1) % AppModel.LEVEL_COUNT == 0)
		{
			if (AppModel.GetInstance().GetCurrentStage() + 1 == AppModel.STAGE_COUNT)
			{
				Loader.Load(Loader.SCENE_MAIN_MENU_LOCATION);
				return;
			}
			
			AppModel.GetInstance().SetCurrentStage(AppModel.GetInstance().GetCurrentStage() + 1);
			
			// The old background is destroyed before a new one is built, so sceneMove ends up
			// pointing at the new stage's instance.
			Destroy(backgroundParallax);
			InitBackground();
		}
		AppModel.GetInstance().SelectNextLevel();
		
		// Dropping any pending result state stops Update from rebuilding a result screen during
		// the reload. The state moves to eMoveToSlingshot only after the level and score are
		// reloaded.
		currentState = GameState.eFree;
		nextState = GameState.eFree;

		ClearLevel();
		ShowLevelLoadingCamera();
		
		playStartSounds = true;
		gameObject.GetComponent<LevelLoader>().ReloadLevel();
		gameObject.GetComponent<ScoreController>().UpdateScore();
		GameController.currentState = GameState.eMoveToSlingshot;
	}
	void OnBack()
	{
		ShowUICamera();
		PlayerPrefs.SetInt("pause", 0);
	}
	void OnLevel()
	{
		Loader.Load(Loader.SCENE_MAIN_MENU_LEVEL);
	}
	void OnReload()
	{
		currentState = GameState.eFree;
		nextState = GameState.eFree;

		ClearLevel();
		ShowLevelLoadingCamera();
		
		playStartSounds = true;
		gameObject.GetComponent<LevelLoader>().ReloadLevel();
		gameObject.GetComponent<ScoreController>().UpdateScore();
		GameController.currentState = GameState.eMoveToSlingshot;
			
		// Unpauses, since Update would otherwise ignore the reloaded level.
		PlayerPrefs.SetInt("pause", 0);
	}
	
	void ClearLevel()
	{
		var physicsObject = GameObject.Find("PhysicObjects").transform;
		// Destroy takes effect only at the end of the frame, so the children keep their indices
		// and the loop reaches each one.
		for (int i=0; i < physicsObject.GetChildCount(); ++i)
			Destroy(physicsObject.GetChild(i).gameObject);
		
		GameObject.Find("Slingshot").GetComponent<SlingshotController>().Clear();
		GameObject.Find("GameCamera").GetComponent<GameCameraController>().Clear();
		
		var path = GameObject.Find("Path").transform;
		for (int i=0; i < path.GetChildCount(); ++i)
			Destroy(path.GetChild(i).gameObject);
		
		UnitController.Clear();
	}
	
	void OnSound()
	{
		// Flips the stored sound setting, then applies it to the listener and the button art.
		if (AppModel.GetInstance().IsPlaySound())
		{
			AppModel.GetInstance().PlaySound(false);
		}
		else
		{
			AppModel.GetInstance().PlaySound(true);
		}
		UpdateSoundButton();
	}
	
	void UpdateSoundButton()
	{
		if (AppModel.GetInstance().IsPlaySound())
		{
			// Audio is muted for the whole scene through AudioListener.volume, and the button uses
			// the same sprite for all three of its states.
			AudioListener.volume = 1.0f;
			soundButton.ChangeStateSprite("SoundSmall", "SoundSmall", "SoundSmall");
			soundSprite.spriteId = soundSprite.GetSpriteIdByName("SoundSmall");
		}
		else
		{
			AudioListener.volume = 0.0f;
			soundButton.ChangeStateSprite("SoundOffSmall", "SoundOffSmall", "SoundOffSmall");
			soundSprite.spriteId = soundSprite.GetSpriteIdByName("SoundOffSmall");
		}
	}
	
	void OnTouchBegan(int fingerCount, Vector2 pos)
	{
		// Records the starting x so that each move scrolls only by the change since the previous
		// event.
		lastPressedX = pos.x;
		touchType = TOUCH_MOVE;
	}
	
	void OnTouchMoved(int fingerCount, Vector2 pos)
	{
		if (touchType == TOUCH_MOVE)
		{
			// The pixel change is scaled by orthographicSize squared, so a zoomed-out view scrolls
			// further. Example: a 10-pixel drag at size 2 passes 40, which Move converts to world
			// units.
			sceneMove.Move((pos.x - lastPressedX) * gameCamera.orthographicSize * gameCamera.orthographicSize);
			lastPressedX = pos.x;
		}
	}
	
	void OnTouchEnded(int fingerCount)
	{
		// Only a finished pinch calls EndScale; a finished drag just resets the mode.
		if (touchType == TOUCH_SCALE)
		{
			sceneScale.EndScale();
		}
		
		touchType = TOUCH_NONE;
	}
	
	void OnScale(Vector2 firstPoint, Vector2 secondPoint)
	{
		// SceneMove gets the new scale so that its scroll limits match the zoom.
		sceneScale.Scale(firstPoint, secondPoint);
		sceneMove.SetCurrentScale(sceneScale.getCurrentScale());
		touchType = TOUCH_SCALE;
	}
	
	//Update
	void Update ()
	{
	    // Escape is checked before the pause test, so it returns to level selection even while
	    // paused.
	    if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnLevel();
			return;
		}
		
		if (PlayerPrefs.GetInt("pause") == 1)
			return;
		
		// Setting nextState back to eFree means the result screen is built only once. The check
		// below then stops input while that screen stays up.
		if (nextState == GameState.eClearLevel)
		{
			currentState = nextState;
			nextState = GameState.eFree;
			AppModel.GetInstance().UnlockNextLevel();
			ShowLevelClearedCamera();
		}
		else if (nextState == GameState.eFaildLevel)
		{
			currentState = nextState;
			nextState = GameState.eFree;
			ShowLevelFailedCamera();
		}
		
		if (currentState == GameState.eClearLevel
			|| currentState == GameState.eFaildLevel)
			return;
		
		if (currentState == GameState.eFree
			|| currentState == GameState.eMoveToSlingshot
			|| currentState == GameState.eSlingshotOff)
		{
			// The editor drives the same handlers with the mouse and arrow keys instead of
			// touches.
			if (Application.isEditor)
			{
				UpdateEditor();
			}
			else
			{
				UpdateDevice();
			}
		}
	}
	
	void UpdateEditor()
	{	
		if (Input.GetMouseButtonDown(0))
		{
			OnTouchBegan(0, Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			OnTouchEnded(0);
		}
		else if (touchType == TOUCH_MOVE)
		{
			OnTouchMoved(0, Input.mousePosition);						
		}
		
		// While held, the arrow keys fake a pinch. UpArrow spreads two points from 0 to about
		// 14.14 pixels apart, lowering the scale by about 0.0014 per frame; DownArrow does the
		// reverse.
		if( Input.GetKey(KeyCode.UpArrow))
		{
			sceneScale.InitScale(new Vector2(0,0), new Vector2(0,0));
			OnScale(new Vector2(10,10), new Vector2(0,0));
		}
		else if( Input.GetKey(KeyCode.DownArrow))
		{
			sceneScale.InitScale(new Vector2(10,10), new Vector2(0,0));
			OnScale(new Vector2(0,0), new Vector2(0,0));
		}
		else if( Input.GetKey(KeyCode.LeftArrow))
		{
			sceneScale.EndScale();
		}
	}
	
	void UpdateDevice()
	{
		int fingerCount = Input.touchCount;
		// One finger drags and two fingers pinch; any other count is ignored.
		if (fingerCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			
			if (touch.phase == TouchPhase.Began)
			{
				OnTouchBegan(touch.fingerId, touch.position);
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				OnTouchMoved(touch.fingerId, touch.position);
			}
			else if (touch.phase == TouchPhase.Canceled
				|| touch.phase == TouchPhase.Ended)
			{
				OnTouchEnded(touch.fingerId);
			}
		}
		else if (fingerCount == 2)
		{
			Touch firstTouch = Input.GetTouch(0);
			Touch secondTouch = Input.GetTouch(1);
			// The pinch's reference pair is captured when the second finger lands, and every later
			// move is measured against it.
			if (secondTouch.phase == TouchPhase.Began)
			{
				sceneScale.InitScale(firstTouch.position, secondTouch.position);
			}
			else if (firstTouch.phase == TouchPhase.Moved
				|| secondTouch.phase == TouchPhase.Moved)
			{
				OnScale(firstTouch.position, secondTouch.position);
			}
			else if (firstTouch.phase == TouchPhase.Ended
				|| secondTouch.phase == TouchPhase.Ended)
			{
				sceneScale.EndScale();
			}
		}
	}
}
