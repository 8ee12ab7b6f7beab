/*
 * Drives each job end to end through the inherited helpers: start with given saved progress, send
 * button messages, feed mouse, touch and key input, step frames, then check objects, sprites,
 * texts, the camera, logged sound and analytics lines and the prefs file. Flights and animations
 * take a varying number of frames, so most waits use Until on a condition rather than a fixed
 * frame count.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

/// <summary>One test a job, driven through the host's commands as a player would.</summary>
public class JobTests : Play
{
	[Fact]
	public void Start_PlaysMenuMusicStartsAnalyticsAndLoadsSavedProgress()
	{
		// The pairs given to Start come back as saved progress: score_0_0=500 and stars_0_0=2 are
		// what the first stage's card shows once the stage chooser opens.
		Start(false, "score_0_0=500", "stars_0_0=2");
		Assert.Contains("analytics session started", log.ToString());
		var music = Get<AudioSource>("BackgroundSound(Clone)");
		Assert.True(music.isPlaying);
		Assert.Equal("MenuMusic", music.clip.name);
		Run("send MainMenu OnPlay");
		Assert.Equal("500", Text(Child("Stage1", "Score")));
		Assert.Equal("2", Text(Child("Stage1", "Stars")));
	}

	[Fact]
	public void SoundSwitch_IsKeptAcrossScenesAndRestarts()
	{
		Run("send MainMenu OnSound");
		Assert.Equal(0, AudioListener.volume);
		// Volume is put back to 1 by hand, so the 0 read after the restart must come from the
		// saved sound switch, not the leftover value.
		AudioListener.volume = 1;
		Start();
		Assert.Equal("ButtonSoundOff", Sprite(Find("Sound")));
		Assert.Equal(0, AudioListener.volume);
		// In a level the pause menu uses the small sprites, and OnSound there flips the same
		// switch back on.
		EnterLevel(1, 1);
		Run("send GameController OnPause");
		Assert.Equal("SoundOffSmall", Sprite(Find("Sound")));
		Run("send GameController OnSound");
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("SoundSmall", Sprite(Find("Sound")));
	}

	[Fact]
	public void StageChooser_ShowsLocksScoresStarsAndEscapeStepsBackThenQuits()
	{
		// Stage keys are zero-based: unlocked_1_0 opens Stage2, whose card sums score_1_3 and
		// score_1_4, 300 + 20 = 320; nothing unlocks stage index 2, so Stage3 stays locked.
		Start(false, "unlocked_1_0=1", "score_1_3=300", "score_1_4=20", "stars_1_3=3");
		Run("send MainMenu OnPlay");
		Assert.True(Enabled("ChooseLocationCamera"));
		Assert.False(Child("Stage2", "Locked").activeSelf);
		Assert.True(Child("Stage3", "Locked").activeSelf);
		Assert.Equal("320", Text(Child("Stage2", "Score")));
		Assert.Equal("3", Text(Child("Stage2", "Stars")));
		// Escape steps back one screen at a time: level chooser, stage chooser, main menu, then
		// quit.
		Run("send MainMenu OnLocation 1", "key Escape");
		Assert.True(Enabled("ChooseLocationCamera"));
		Assert.False(Enabled("ChooseLevelCamera"));
		Run("key Escape");
		Assert.True(Enabled("MainMenuCamera"));
		Assert.False(Enabled("ChooseLocationCamera"));
		Run("key Escape");
		Assert.True(Runtime.QuitRequested);
	}

	[Fact]
	public void LevelChooser_IgnoresLockedStageShowsLevelsOpensSiteAndBackSetsSwipe()
	{
		Start(false, "unlocked_1_0=1", "unlocked_0_1=1", "stars_0_0=2", "stars_1_0=1");
		// Location 3 is the locked Stage3, so the level chooser stays off; location 6 is no stage
		// and opens a web page.
		Run("send MainMenu OnPlay", "send MainMenu OnLocation 3");
		Assert.False(Enabled("ChooseLevelCamera"));
		Run("send MainMenu OnLocation 6");
		Assert.Contains("open http", log.ToString());
		Run("send MainMenu OnLocation 1");
		Assert.True(Enabled("ChooseLevelCamera"));
		// Two stars fill the first two of three star sprites red; a locked level hides its stars.
		Assert.Equal(new[] { "StarRed", "StarRed", "StarBlack" }, new[] { "Star1", "Star2", "Star3" }.Select(s => Sprite(Child("Level1", s))));
		Assert.False(Child("Level2", "Locked").activeSelf);
		Assert.Equal("StarBlack", Sprite(Child("Level2", "Star1")));
		Assert.True(Child("Level3", "Locked").activeSelf);
		Assert.False(Child("Level3", "Star1").activeSelf);
		Run("send MainMenu OnBackChooseLocation", "send MainMenu OnLocation 2");
		Assert.Equal(new[] { "StarRed", "StarBlack", "StarBlack" }, new[] { "Star1", "Star2", "Star3" }.Select(s => Sprite(Child("Level1", s))));
		Run("send MainMenu OnBackChooseLocation");
		Assert.True(Enabled("ChooseLocationCamera"));
		// Backing out after location 2 leaves the swipe at 1, the zero-based index of that stage.
		Assert.Equal(1, Get<SwipeControl>("SwipeControl").currentValue);
	}

	[Fact]
	public void StartLevel_IgnoresLockedLevelElseLoadsThroughLoading()
	{
		// Level 2 is locked on a fresh start, so three frames later the scene is still the menu.
		Run("send MainMenu OnPlay", "send MainMenu OnLocation 1", "send MainMenu OnLevel 2", "frames 3");
		Assert.Equal("MainMenu", Runtime.SceneName);
		Run("send MainMenu OnLevel 1", "frames 2");
		Assert.Equal("Game", Runtime.SceneName);
		var text = log.ToString();
		// The Loading line must come before the Game line; a missing Loading line gives -1 and
		// fails the range.
		Assert.InRange(text.IndexOf("scene Loading"), 0, text.IndexOf("scene Game"));
	}

	[Fact]
	public void Level_IsBuiltFromItsFile()
	{
		EnterLevel(1, 1);
		var built = Find("PhysicObjects").transform.Cast<UnityEngine.Transform>().Select(t => t.name).OrderBy(n => n);
		Assert.Equal(new[] { "Bighead(Clone)", "ColumnWoodMedium(Clone)", "Frog(Clone)", "HillLeftSmall(Clone)", "Turtle(Clone)" }, built);
		var enemy = Find("Bighead(Clone)").transform.position;
		// The expected values show the file's numbers scaled and shifted: x 700 gives 700 /
		// 167.547 − 1.5 ≈ 2.678, y 40 gives 40 / 179.75468 − 3.93 ≈ −3.708.
		Assert.Equal(700 / 167.547f - 1.5f, enemy.x, 4);
		Assert.Equal(40 / 179.75468f - 3.93f, enemy.y, 4);
		// Read through eulerAngles, which wraps into [0, 360), so a quarter turn reads 90.
		Assert.Equal(90, Find("ColumnWoodMedium(Clone)").transform.rotation.eulerAngles.z, 3);
		Assert.Equal(20 / 179.75468f - 3.94f, Find("Slingshot").transform.position.y, 4);
		Assert.Equal("Game", Find("Background1(Clone)").transform.parent.name);
		Assert.Equal(0.64453125f, GameCamera.backgroundColor.r);
	}

	[Fact]
	public void NextUnit_MovesOntoTheSling()
	{
		Run("send MainMenu OnPlay", "send MainMenu OnLocation 1", "send MainMenu OnLevel 1", "frames 2");
		Assert.Equal(GameController.GameState.eMoveToSlingshot, State);
		var frog = Find("Frog(Clone)");
		float before = Vector2.Distance(frog.transform.position, Pouch);
		Run("frames 5");
		Assert.True(Vector2.Distance(frog.transform.position, Pouch) < before);
		// Once the sling is free the frog must sit within 0.01 of the pouch while the turtle waits
		// over 0.4 away.
		Until(() => State == GameController.GameState.eSlingshotOff, 40);
		Assert.True(Vector2.Distance(frog.transform.position, Pouch) < 0.01f);
		Assert.True(Vector2.Distance(Find("Turtle(Clone)").transform.position, Pouch) > 0.4f);
	}

	[Fact]
	public void AimAndShoot_HoldsThePullWithinHalfAUnitAndLaunchesFromIt()
	{
		EnterLevel(1, 1);
		var frog = Find("Frog(Clone)");
		// Pressing 0.3 below the pouch still grabs the sling.
		Mouse("down", Pouch + new Vector3(0, -0.3f, 0));
		Assert.Equal(GameController.GameState.eSlingshotOn, State);
		// Pulled 2 units left, the frog is held 0.5 from the pouch and the front band's second
		// point follows it.
		Mouse("move", Pouch + new Vector3(-2, 0, 0));
		Mouse("move", Pouch + new Vector3(-2, 0, 0));
		Assert.Equal(0.5f, Vector2.Distance(frog.transform.position, Pouch), 3);
		Assert.Equal(frog.transform.position, Get<LineRenderer>("FrontLine").positions[1]);
		Assert.Contains("play Stretch", log.ToString());
		Mouse("up", Pouch + new Vector3(-2, 0, 0));
		Assert.Equal(GameController.GameState.eShot, State);
		Assert.Equal("Shot", frog.tag);
		// Launch speed is the pull times 6.5: 0.5 × 6.5 = 3.25 to the right, opposite the pull.
		Assert.Equal(0.5f * 6.5f, frog.rigidbody.velocity.x, 2);
		Assert.Contains("play Shot", log.ToString());
	}

	[Fact]
	public void Flight_LeavesSmokeCameraFollowsAndHitsScoreBreakAndKill()
	{
		EnterLevel(1, 1);
		ShootHit();
		var frog = Find("Frog(Clone)");
		Until(() => frog.transform.position.x > 1.5f, 100);
		Assert.True(Find("Path").transform.childCount > 5);
		Assert.InRange(GameCamera.transform.position.x, frog.transform.position.x - 0.1f, frog.transform.position.x + 0.1f);
		Until(() => Count("Bighead(Clone)") == 0, 200);
		Assert.Equal(0, Count("ColumnWoodMedium(Clone)"));
		var text = log.ToString();
		Assert.Contains("play WoodHit", text);
		Assert.Contains("play BigheadDie", text);
		Assert.True(int.Parse(Text(Find("Score"))) > 500);
	}

	[Fact]
	public void Powers_OnATapInFlight()
	{
		// Keys are zero-based, so these open levels 2, 4 and 5 of the first stage for the powers
		// below.
		Start(false, "unlocked_0_1=1", "unlocked_0_3=1", "unlocked_0_4=1");
		void ShootAndTap(int level)
		{
			if (level > 1)
				Run("send GameController OnPause", "send GameController OnLevel", "frames 3", "send MainMenu OnLevel " + level, "frames 2");
			Until(() => State == GameController.GameState.eSlingshotOff);
			ShootHit();
			// A press anywhere during flight is the tap that fires the flying unit's power.
			Run("frames 10", "mouse down 500 500", "frames 1");
		}
		EnterLevel(1, 1);
		var frog = Find("Frog(Clone)");
		ShootAndTap(1);
		Assert.Equal(8, frog.rigidbody.mass);
		Assert.Equal(2, frog.transform.localScale.x);

		ShootAndTap(2);
		Assert.Equal(0, Count("Mosquito(Clone)"));
		// The mosquito splits into five copies; cloning a clone appends a second (Clone), and Shot
		// then names one copy.
		Assert.Equal(5, Count("Mosquito(Clone)(Clone)"));
		Assert.Equal("Mosquito(Clone)(Clone)", Shot.name);

		ShootAndTap(4);
		Assert.Equal(4.3f, Find("Snake(Clone)").rigidbody.velocity.x);

		ShootAndTap(5);
		Assert.Equal(1, Count("Bomb(Clone)"));
		// The bomb shakes the camera by turning it; after the blast the turn must be back to zero.
		Until(() => GameCamera.transform.localRotation.eulerAngles != Vector3.zero, 10);
		Assert.Contains("play Bomb", log.ToString());
		Until(() => Count("Turtle(Clone)") == 0, 60);
		Assert.Equal(Vector3.zero, GameCamera.transform.localRotation.eulerAngles);
	}

	[Fact]
	public void TurnEnd_RemovesTheUnitThreeSecondsAfterItsLastContactThenTheNextUnitComes()
	{
		EnterLevel(1, 1);
		var frog = Find("Frog(Clone)");
		ShootMiss();
		// Hit shows on first contact; Delete must wait about three seconds of wall-clock time, and
		// 2900 ms leaves slack for the 20 ms frame pacing.
		Until(() => Child(frog, "Hit").activeSelf, 100);
		var clock = Stopwatch.StartNew();
		Until(() => Child(frog, "Delete").activeSelf, 200);
		Assert.True(clock.ElapsedMilliseconds >= 2900);
		// A destroyed object compares equal to null, so this waits for the frog's removal.
		Until(() => frog == null, 50);
		Assert.Equal(GameController.GameState.eCameraBack, State);
		Until(() => State == GameController.GameState.eSlingshotOff, 100);
		Assert.Equal(0, GameCamera.transform.position.x, 3);
		Assert.True(Vector2.Distance(Find("Turtle(Clone)").transform.position, Pouch) < 0.01f);
	}

	[Fact]
	public void TurnEnd_LastEnemyKilledClearsTheLevelWithStarsBestScoreAndUnlock()
	{
		EnterLevel(1, 1);
		ShootHit();
		Until(() => Enabled("LevelClearedCamera"), 400);
		Assert.Contains("play LevelCleared", log.ToString());
		var score = Text(Find("Score"));
		Assert.Equal(score, Text(Find("ClearScore")));
		Assert.Equal(new[] { "StarRed", "StarRed", "StarBlack" }, new[] { "Star1", "Star2", "Star3" }.Select(s => Sprite(Child("LevelClearedButtons", s))));
		var saved = File.ReadAllText(prefs);
		// The prefs file holds key and value separated by a tab, so these find the best score, the
		// stars and the unlock of level 2.
		Assert.Contains("score_0_0\t" + score, saved);
		Assert.Contains("stars_0_0\t2", saved);
		Assert.Contains("unlocked_0_1\t1", saved);
	}

	[Fact]
	public void TurnEnd_UnitsUsedUpWithAnEnemyLeftFailsTheLevel()
	{
		// Both units miss with an enemy standing, so the level fails; the failed screen shows the
		// saved best, 500, not this run's 0.
		Start(false, "score_0_0=500");
		EnterLevel(1, 1);
		ShootMiss();
		Until(() => State == GameController.GameState.eSlingshotOff, 400);
		ShootMiss();
		Until(() => Enabled("LevelFailedCamera"), 400);
		Assert.Contains("play LevelFailed", log.ToString());
		Assert.Equal("0", Text(Find("Score")));
		Assert.Equal("500", Text(Find("FailedHighScore")));
	}

	[Fact]
	public void Pause_ResumeAndReloadPutTheLevelBack()
	{
		EnterLevel(1, 1);
		Run("mouse down 600 300", "mouse move 300 300", "mouse up 300 300");
		Assert.NotEqual(0, GameCamera.transform.position.x);
		Run("send GameController OnPause");
		Assert.True(Enabled("PauseCamera"));
		// While paused, a press on the pouch must not grab the sling.
		Mouse("down", Pouch);
		Assert.Equal(GameController.GameState.eSlingshotOff, State);
		Run("send GameController OnBack");
		Assert.True(Enabled("UICamera"));
		ShootMiss();
		Run("frames 20", "send GameController OnPause", "send GameController OnReload", "frames 1");
		// Reload undoes the earlier pan and brings both units back.
		Assert.Equal(new Vector3(0, -3, -10), GameCamera.transform.position);
		Assert.Equal(0, Find("GrassLayer").transform.position.x);
		Until(() => State == GameController.GameState.eSlingshotOff, 60);
		Assert.Equal(2, Find("PhysicObjects").transform.Cast<UnityEngine.Transform>().Count(t => t.GetComponent<UnitController>() != null));
		Assert.True(Vector2.Distance(Find("Frog(Clone)").transform.position, Pouch) < 0.01f);
	}

	[Fact]
	public void NextLevel_GoesOnAcrossStagesAndBackToTheMenu()
	{
		EnterLevel(1, 1);
		// Forcing the clear state skips play; OnNextLevel then moves the zero-based level index
		// from 0 to 1.
		GameController.nextState = GameController.GameState.eClearLevel;
		Run("frames 1", "send GameController OnNextLevel", "frames 1");
		Assert.Equal(1, AppModel.GetInstance().GetCurrentLevel());
		Assert.Equal(1, Count("Mosquito(Clone)"));

		// Level index 20 ends a stage here: next is stage 1, level 0, with the second background
		// instead of the first.
		AppModel.GetInstance().SetCurrentLevel(20);
		GameController.nextState = GameController.GameState.eClearLevel;
		Run("frames 1", "send GameController OnNextLevel", "frames 1");
		Assert.Equal(1, AppModel.GetInstance().GetCurrentStage());
		Assert.Equal(0, AppModel.GetInstance().GetCurrentLevel());
		Assert.Equal(1, Count("Background2(Clone)"));
		Assert.Equal(0, Count("Background1(Clone)"));

		// After stage index 4, level 20 there is no next level, so the game returns to the stage
		// chooser.
		AppModel.GetInstance().SetCurrentStage(4);
		AppModel.GetInstance().SetCurrentLevel(20);
		GameController.nextState = GameController.GameState.eClearLevel;
		Run("frames 1", "send GameController OnNextLevel", "frames 3");
		Assert.Equal("MainMenu", Runtime.SceneName);
		Assert.True(Enabled("ChooseLocationCamera"));

		Run("send MainMenu OnLocation 1", "send MainMenu OnLevel 1");
		Until(() => State == GameController.GameState.eSlingshotOff);
		Run("key Escape", "frames 3");
		Assert.Equal("MainMenu", Runtime.SceneName);
		Assert.True(Enabled("ChooseLevelCamera"));
	}

	[Fact]
	public void PanAndZoom_BeforeTheShotStayWithinBounds()
	{
		EnterLevel(1, 1);
		// Drags map 3 world units to the 960-pixel width: 480 pixels left pans 480 × 3 / 960 = 1.5
		// right.
		Run("mouse down 600 300", "mouse move 120 300", "mouse up 120 300");
		Assert.Equal(480 * 3 / 960f, GameCamera.transform.position.x, 3);
		for (int i = 0; i < 3; i++)
			Run("mouse down 900 300", "mouse move 0 300", "mouse up 0 300");
		Assert.Equal(6.5f, GameCamera.transform.position.x, 3);
		// Zooming out keeps the bottom edge at −4: with size s the camera sits at y = −3 + (s −
		// 1).
		Run("key DownArrow 10");
		Assert.True(GameCamera.orthographicSize > 1);
		Assert.Equal(-3 + (GameCamera.orthographicSize - 1), GameCamera.transform.position.y, 4);
		Run("key UpArrow 250");
		Assert.Equal(0.8f, GameCamera.orthographicSize);

		// The rest repeats this with touches: a 300-pixel drag pans 300 × 3 / 960 = 0.9375.
		Start(true);
		EnterLevel(1, 1);
		Run("touch began 600 300", "touch moved 300 300", "touch ended 300 300");
		Assert.Equal(300 * 3 / 960f, GameCamera.transform.position.x, 3);
		// Two fingers 100 pixels apart spread to 400 apart, which zooms in below size 1.
		Run("touch stationary 400 300 began 500 300", "touch moved 300 300 moved 700 300");
		Assert.True(GameCamera.orthographicSize < 1);
	}

	[Fact]
	public void Animations_UnitsAndEnemiesIdleAndHitTextsGrowOrFadeAndGo()
	{
		EnterLevel(1, 1);
		Run("frames 1");
		Assert.True(Child("Turtle(Clone)", "IdleA").GetComponent<tk2dAnimatedSprite>().isPlaying());
		string[] others = { "IdleB", "IdleC", "IdleD", "IdleE" };
		bool unitChanged = false, enemyChanged = false;
		// Each flag latches once its change is seen, and the non-short-circuit & evaluates both
		// every frame, so neither is missed while the other is still false.
		Until(() => (unitChanged |= others.Any(o => Child("Turtle(Clone)", o).activeSelf)) & (enemyChanged |= Child("Bighead(Clone)", "IdleB").activeSelf), 1100);
		Until(() => Child("Turtle(Clone)", "IdleA").activeSelf && Child("Bighead(Clone)", "IdleA").activeSelf, 60);

		ShootHit();
		Until(() => Count("HitText(Clone)") == 1, 200);
		var fading = Find("HitText(Clone)").GetComponent<tk2dTextMesh>();
		Run("frames 10");
		// The hit text fades while the enemy's hit text grows to 1.5; then both are removed.
		Assert.True(fading.color.a < 1);
		Until(() => Count("HitEnemyText(Clone)") == 1, 100);
		var growing = Find("HitEnemyText(Clone)").GetComponent<tk2dTextMesh>();
		Until(() => growing.scale.x >= 1.5f, 20);
		Until(() => Count("HitText(Clone)") + Count("HitEnemyText(Clone)") == 0, 80);
	}
}
