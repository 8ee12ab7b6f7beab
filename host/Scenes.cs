// The scenes MainMenu, Loading and Game, built in code as Unity would load them from scene files,
// with the game's components wired as the scripts expect. Art is blank: names only.
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		/// <summary>
		/// Each builder runs when its scene is loaded by name. PrefabSource sends path loads to
		/// Prefabs.Load, so prefabs are built on demand rather than here.
		/// </summary>
		public static void Register()
		{
			Runtime.RegisterScene("MainMenu", MainMenu);
			Runtime.RegisterScene("Loading", Loading);
			Runtime.RegisterScene("Game", Game);
			Runtime.PrefabSource = Prefabs.Load;
		}

		/// <summary>
		/// The position is set after parenting and is a world position. That is why children below
		/// are given their parent's world x, not an offset.
		/// </summary>
		internal static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent.transform;
			go.transform.position = new Vector3(x, y, z);
			return go;
		}

		/// <summary>
		/// A camera's z of -10 puts it in front of the objects. Its enabled flag decides what
		/// Commands treats as on screen.
		/// </summary>
		static Camera Cam(string name, float x, float y, bool enabled)
		{
			var camera = Obj(name, null, x, y, -10).AddComponent<Camera>();
			camera.enabled = enabled;
			return camera;
		}

		/// <summary>
		/// A null parameter gives hasParameter false and parameter 0. Send matches a given number
		/// against this parameter field.
		/// </summary>
		static GameObject Button(string name, GameObject parent, float x, float y, GameObject target, string message, int? parameter = null)
		{
			var button = Obj(name, parent, x, y).AddComponent<tk2dButton>();
			button.targetObject = target;
			button.messageName = message;
			button.hasParameter = parameter != null;
			button.parameter = parameter ?? 0;
			return button.gameObject;
		}

		internal static GameObject Text(string name, GameObject parent, float x, float y, string text = "")
		{
			var mesh = Obj(name, parent, x, y).AddComponent<tk2dTextMesh>();
			// Setting both fields makes the text show at once, before any script updates it.
			mesh.text = mesh.shownText = text;
			return mesh.gameObject;
		}

		static GameObject Sprite(string name, GameObject parent, float x, float y, params string[] names)
		{
			var go = Obj(name, parent, x, y);
			go.AddComponent<tk2dSprite>().spriteNames = names;
			return go;
		}

		static void MainMenu()
		{
			// All three menu cameras share one spot. Send can therefore tell the menus apart only
			// by whether their button groups are active.
			var menu = Obj("MainMenu");
			var controller = menu.AddComponent<MainMenuController>();
			controller.mainMenuCamera = Cam("MainMenuCamera", 0, 0, true);
			controller.chooseLocationCamera = Cam("ChooseLocationCamera", 0, 0, false);
			controller.chooseLevelCamera = Cam("ChooseLevelCamera", 0, 0, false);

			var main = controller.mainMenuButtons = Obj("MainMenuButtons");
			Button("Play", main, 0, -0.2f, menu, "OnPlay");
			// The two frame names hold the sound button's two states.
			Button("Sound", main, 1.3f, -0.8f, menu, "OnSound").AddComponent<tk2dSprite>().spriteNames = new[] { "ButtonSoundOn", "ButtonSoundOff" };

			var stages = controller.chooseLocationButtons = Obj("ChooseLocationButtons");
			for (int i = 1; i <= 5; i++)
			{
				// The button sends the 1-based stage number, while LocationUpdater gets it
				// 0-based. For example, Stage1 sits at x -1.2, sends 1 and has stageNumber 0.
				// Stage5 sits at x 0.8.
				var entry = Button("Stage" + i, stages, -1.2f + 0.5f * (i - 1), 0, menu, "OnLocation", i);
				var updater = entry.AddComponent<LocationUpdater>();
				updater.stageNumber = i - 1;
				updater.lockedStage = Obj("Locked", entry, entry.transform.position.x, 0);
				updater.scoresText = Text("Score", entry, entry.transform.position.x, -0.2f);
				updater.starsText = Text("Stars", entry, entry.transform.position.x, -0.3f);
			}
			// Site shares the OnLocation message but sends 6, one past the five stages.
			Button("Site", stages, 1.3f, 0, menu, "OnLocation", 6);
			Button("Back", stages, -1.3f, -0.8f, menu, "OnBackMain");

			var levels = controller.chooseLevelButtons = Obj("ChooseLevelButtons");
			for (int i = 1; i <= 21; i++)
			{
				// The level buttons form seven columns and three rows. For example, Level9 has i -
				// 1 = 8, giving column 1 and row 1, at x -0.8 and y 0.2.
				float x = -1.2f + 0.4f * ((i - 1) % 7), y = 0.6f - 0.4f * ((i - 1) / 7);
				var entry = Button("Level" + i, levels, x, y, menu, "OnLevel", i);
				var updater = entry.AddComponent<LevelUpdater>();
				// LevelUpdater gets the 0-based level, while the button sends the 1-based number.
				updater.level = i - 1;
				updater.lockedSprite = Obj("Locked", entry, x, y);
				// Level-select stars list the black frame first and the red second.
				updater.starSprite1 = Sprite("Star1", entry, x - 0.1f, y - 0.1f, "StarBlack", "StarRed");
				updater.starSprite2 = Sprite("Star2", entry, x, y - 0.1f, "StarBlack", "StarRed");
				updater.starSprite3 = Sprite("Star3", entry, x + 0.1f, y - 0.1f, "StarBlack", "StarRed");
			}
			Button("Back", levels, -1.3f, -0.8f, menu, "OnBackChooseLocation");

			Obj("SwipeControl").AddComponent<SwipeControl>();
			// A new background sound prefab is built each time MainMenu loads.
			controller.backgroundSoundPrefab = Prefabs.BackgroundSound();
		}

		static void Loading()
		{
			Cam("LoadingCamera", 0, 0, true);
			Obj("Loading").AddComponent<LoadingController>();
		}

		static void Game()
		{
			Obj("Game").AddComponent<SceneScale>();
			// At y -3 the camera matches GameCameraController's height of -3 + (size - 1) at size
			// 1, which is the orthographicSize a new Camera starts with here.
			var cameraObject = Obj("GameCamera", null, 0, -3, -10);
			cameraObject.tag = "MainCamera";
			var gameCamera = cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<GameCameraController>();
			// PhysicObjects and Path are empty objects that the scripts find by name.
			Obj("PhysicObjects");
			Obj("Path");
			// The ground is centred at x 3 and is 40 wide, so it spans x -17 to 23. Its top is at
			// -4.43 + 0.5 = -3.93.
			Obj("Ground", null, 3, -4.43f).AddComponent<BoxCollider>().size = new Vector3(40, 1, 1);

			var slingshotObject = Obj("Slingshot", null, -0.9f, -3.83f, -1);
			slingshotObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 1, 1);
			slingshotObject.AddComponent<AudioSource>();
			var slingshot = slingshotObject.AddComponent<SlingshotController>();
			// The empty ammo and unit arrays leave the scripts to load their prefabs by path
			// through Prefabs.Load.
			slingshot.ammoTypes = new GameObject[0];
			slingshot.frontLine = Obj("FrontLine", slingshotObject, -0.9f, -3.83f);
			slingshot.frontLine.AddComponent<LineRenderer>();
			slingshot.backLine = Obj("BackLine", slingshotObject, -0.9f, -3.83f);
			slingshot.backLine.AddComponent<LineRenderer>();
			slingshot.shotAudioClip = new AudioClip("Shot");
			slingshot.stretchingAudioClip = new AudioClip("Stretch");

			// One object carries the game controller, the level loader, the score and the four
			// factories. Commands looks it up by the name GameController.
			var controllerObject = Obj("GameController");
			var controller = controllerObject.AddComponent<GameController>();
			controllerObject.AddComponent<LevelLoader>();
			var score = controllerObject.AddComponent<ScoreController>();
			controllerObject.AddComponent<ElementsFactory>();
			controllerObject.AddComponent<HillsFactory>();
			controllerObject.AddComponent<EnemysFactory>();
			controllerObject.AddComponent<UnitsFactory>().ourUnits = new GameObject[0];

			controller.gameCamera = gameCamera;
			// Each screen's camera stands 100 further along x, and its buttons sit near that x. A
			// button near x 200 therefore lies outside the views of the cameras at 100 and 300,
			// and ViewOf tells the screens apart.
			controller.UICamera = Cam("UICamera", 100, 0, true);
			controller.levelClearedCamera = Cam("LevelClearedCamera", 200, 0, false);
			controller.levelFailedCamera = Cam("LevelFailedCamera", 300, 0, false);
			controller.levelLoadingCamera = Cam("LevelLoadingCamera", 400, 0, false);
			controller.pauseCamera = Cam("PauseCamera", 500, 0, false);

			var ui = controller.UIButtons = Obj("UIButtons", null, 100, 0);
			Button("Pause", ui, 101.3f, 0.8f, controllerObject, "OnPause");
			// The score texts have no parent. They sit near the UI camera's x of 100 but outside
			// the UIButtons group.
			score.highScoreText = Text("HighScore", null, 98.7f, 0.85f);
			score.currentScoreText = Text("Score", null, 98.7f, 0.7f);

			var cleared = controller.levelClearedButtons = Obj("LevelClearedButtons", null, 200, 0);
			Button("Reload", cleared, 199.5f, -0.6f, controllerObject, "OnReload");
			Button("Level", cleared, 200, -0.6f, controllerObject, "OnLevel");
			Button("NextLevel", cleared, 200.5f, -0.6f, controllerObject, "OnNextLevel");
			controller.clearHighScore = Text("ClearHighScore", cleared, 200, 0.3f);
			controller.clearScore = Text("ClearScore", cleared, 200, 0.1f);
			// On the cleared screen the stars list red first, the reverse of the level-select
			// stars.
			controller.clearStars = new[] {
				Sprite("Star1", cleared, 199.7f, 0.6f, "StarRed", "StarBlack"),
				Sprite("Star2", cleared, 200, 0.6f, "StarRed", "StarBlack"),
				Sprite("Star3", cleared, 200.3f, 0.6f, "StarRed", "StarBlack") };

			var failed = controller.levelFailedButtons = Obj("LevelFailedButtons", null, 300, 0);
			Button("Reload", failed, 299.7f, -0.6f, controllerObject, "OnReload");
			Button("Level", failed, 300.3f, -0.6f, controllerObject, "OnLevel");
			controller.failedHightScore = Text("FailedHighScore", failed, 300, 0.2f);

			var pause = controller.pauseButtons = Obj("PauseButtons", null, 500, 0);
			Button("Back", pause, 500, 0.4f, controllerObject, "OnBack");
			Button("Reload", pause, 500, 0.1f, controllerObject, "OnReload");
			Button("Level", pause, 500, -0.2f, controllerObject, "OnLevel");
			Button("Sound", pause, 500, -0.5f, controllerObject, "OnSound").AddComponent<tk2dSprite>().spriteNames = new[] { "SoundSmall", "SoundOffSmall" };

			var pauseLocation = Obj("PauseLocation", null, 500, 0).AddComponent<PauseLocation>();
			pauseLocation.pauseCamera = controller.pauseCamera;
			pauseLocation.pauseBackground = Obj("PauseBackground", pauseLocation.gameObject, 500, 0);
			// The loading text has no script. It sits at x 400, in front of LevelLoadingCamera.
			Text("LoadingText", null, 400, 0, "Loading");
		}
	}
}
