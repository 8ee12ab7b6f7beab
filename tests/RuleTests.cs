/*
 * Each fact drives the host through the helpers of Play, whose constructor has already started it
 * on a fresh temporary prefs file. A test either enters level 1 of stage 1 through the menu
 * commands or loads a level file it writes itself. It then calls controllers directly, or fakes
 * collisions with Hit, and checks object names, child visibility, shown texts, camera values, log
 * lines and the saved model. The assembly attribute in Play turns off parallel runs, because every
 * test shares the static runtime and scene.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : Play
{
	/// <summary>
	/// Only the x of relativeVelocity carries the speed, so the thresholds the enemy and block
	/// tests probe (0.42, 0.5, 0.9, 1.5) are all values of this one component.
	/// </summary>
	static void Hit(GameObject go, float speed)
	{
		go.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(speed, 0, 0) });
	}

	/// <summary>
	/// Tests call this after their first Hit, so each later hit runs with the pref "firstShot" set
	/// to "true".
	/// </summary>
	static void FirstShotDone() { PlayerPrefs.SetString("firstShot", "true"); }

	/// <summary>Loads level_9_1, a file written here and removed once loaded, into level 1 of stage 1.</summary>
	static void LoadTestLevel()
	{
		// The file is named level_9_1, while LoadLevel below is called with 8 and 0, one below
		// each number in the name.
		var file = Path.Combine(Runtime.ResourcesRoot, "Level", "level_9_1.txt");
		File.WriteAllText(file, string.Join("\n",
			"{", "\"units\":[", "{", "\"type\":\"snake\",", "\"position\":[20,10]", "}", "],",
			"\"enemies\":[", "{", "\"type\":\"trex\",", "\"helmet\":1,", "\"size\":0,", "\"position\":[500,40]", "}", "],",
			"\"elements\":[",
			"{", "\"material\":\"glass\",", "\"Type\":1 ,", "\"position\":[400,40],", "\"rotation\":4", "},",
			"{", "\"material\":\"stone\",", "\"Type\":10 ,", "\"position\":[420,40],", "\"rotation\":88", "},",
			"{", "\"Type\":16 ,", "\"position\":[440,-40],", "\"rotation\":-45", "}", "],",
			"\"hills\":[",
			"{", "\"type\":0.0,", "\"position\":[1300,0]", "},", "{", "\"type\":0.1,", "\"position\":[1300,0]", "},",
			"{", "\"type\":10,", "\"position\":[1300,0]", "},", "{", "\"type\":11,", "\"position\":[1300,0]", "}", "],",
			"\"slingshot\":{", "\"Y\":100.5", "}", "}"));
		// The finally block deletes the written file even when entering the level or loading
		// fails, so it cannot outlive the test in the resources folder.
		try
		{
			EnterLevel(1, 1);
			Get<LevelLoader>("GameController").LoadLevel(8, 0);
		}
		finally
		{
			File.Delete(file);
		}
		// One frame runs after loading, before any test looks up the spawned objects.
		Run("frames 1");
	}

	[Fact]
	public void AppModel_DefaultsUnlocksAcrossStagesWrapsSumsAndSavesThenLoads()
	{
		var model = AppModel.GetInstance();
		Assert.True(model.IsUnlockedStage(0));
		Assert.False(model.IsUnlockedStage(1));
		Assert.True(model.IsPlaySound());
		model.SetCurrentStage(0);
		model.SetCurrentLevel(20);
		// With stage 0 at level 20, unlocking opens stage 1, and SelectNextLevel then wraps the
		// level to 0. From stage 4 at level 20, the same call leaves level 0 locked.
		model.UnlockNextLevel();
		Assert.True(model.IsUnlockedStage(1));
		model.SelectNextLevel();
		Assert.Equal(0, model.GetCurrentLevel());
		model.SetCurrentStage(4);
		model.SetCurrentLevel(20);
		model.UnlockNextLevel();
		Assert.False(model.IsLevelUnlocked(0));

		model.SetCurrentStage(1);
		model.SetCurrentLevel(2);
		model.SetScore(100);
		model.SetStars(2);
		model.SetCurrentLevel(5);
		model.SetScore(50);
		model.SetStars(1);
		model.UnlockNextLevel();
		Assert.Equal(0, model.GetScoreForStage(0));
		// SetScore(0) comes after Save and Start() writes nothing new. The reload therefore shows
		// 100 + 50 = 150 for stage 1, 2 stars at level 2, level 6 open and level 7 closed.
		model.Save();
		model.SetScore(0);
		Start();
		Assert.Equal(150, model.GetScoreForStage(1));
		Assert.Equal(2, model.GetStars(2));
		Assert.True(model.IsLevelUnlocked(6));
		Assert.False(model.IsLevelUnlocked(7));
		Assert.Equal(5, model.GetCurrentLevel());
	}

	[Fact]
	public void LevelLoader_ReadsTypesRotationsHillsInheritedFieldsAndSlingshotHeight()
	{
		var culture = CultureInfo.CurrentCulture;
		// In de-DE the decimal separator is a comma, so the decimals in the file (100.5, 0.1) must
		// parse independently of the current culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { LoadTestLevel(); }
		finally { CultureInfo.CurrentCulture = culture; }
		// The file's rotations 4, 88 and -45 come out as 0, 90 and 315.
		Assert.Equal(0, Find("TriangleGlassMedium(Clone)").transform.rotation.eulerAngles.z);
		Assert.Equal(90, Find("TriangleStoneLarge(Clone)").transform.rotation.eulerAngles.z, 3);
		Assert.Equal(315, Find("TriangleRightStoneLarge(Clone)").transform.rotation.eulerAngles.z, 3);
		// The element's y and the slingshot's y divide by the same 179.75468, but their offsets
		// differ: 3.93 here, 3.94 for the slingshot.
		Assert.Equal(-40 / 179.75468f - 3.93f, Find("TriangleRightStoneLarge(Clone)").transform.position.y, 4);
		// The hill types 0.0, 0.1, 10 and 11 each yield exactly one different hill.
		foreach (var hill in new[] { "HillFullSmall", "HillFullMedium", "HillSquareMedium", "HillSquareLarge" })
			Assert.Equal(1, Count(hill + "(Clone)"));
		Assert.Equal(1, Get<EnemyUnitController>("TrexSmall(Clone)").armor);
		Assert.Equal(1, Count("Snake(Clone)"));
		Assert.Equal(100.5f / 179.75468f - 3.94f, Find("Slingshot").transform.position.y, 4);
	}

	[Fact]
	public void Score_StarsFallWithUnitsUsedAndTheBestIsSavedOnlyWhenBeaten()
	{
		EnterLevel(1, 1);
		var score = Get<ScoreController>("GameController");
		score.ChangeScore(4000);
		// The same score of 4000 gives 2 stars for (0, 3), 3 for (2, 2) and, after UpdateScore, 0
		// for (0, 5).
		Assert.Equal(2, score.CalculateStars(0, 3));
		Assert.Equal(3, score.CalculateStars(2, 2));
		score.UpdateScore();
		Assert.Equal(0, score.CalculateStars(0, 5));

		var model = AppModel.GetInstance();
		model.SetScore(1000);
		score.UpdateScore();
		score.ChangeScore(500);
		score.CalculateStars(2, 2);
		// 500 is below the stored 1000, so the save keeps 1000. The later 1100 = 500 + 600 is
		// shown as the high score and saved, together with the 3 stars from CalculateStars(2, 2).
		score.SaveHighScore();
		Assert.Equal(1000, model.GetScore());
		Assert.Equal("1000", Text(Find("HighScore")));
		score.ChangeScore(600);
		Assert.Equal("1100", Text(Find("HighScore")));
		score.SaveHighScore();
		Assert.Equal(1100, model.GetScore());
		Assert.Equal(3, model.GetStars(0));
	}

	[Fact]
	public void Physics_AUnitReleasedIntoTheGroundWhileRisingFliesOnAndItsTurnEnds()
	{
		EnterLevel(1, 1);
		// Raw screen coordinates are used here rather than Pouch. The turn must end within 500
		// frames with the turtle resting within 0.01 of the pouch.
		Run("mouse down 182 167", "mouse move 86 39", "mouse up 86 39");
		Assert.Equal(GameController.GameState.eShot, State);
		Until(() => State == GameController.GameState.eSlingshotOff, 500);
		Assert.True(Vector2.Distance(Find("Turtle(Clone)").transform.position, Pouch) < 0.01f);
	}

	[Fact]
	public void Slingshot_EndOfLevelChecksTheWinBeforeTheLoss()
	{
		EnterLevel(1, 1);
		var slingshot = Get<SlingshotController>("Slingshot");
		slingshot.Clear();
		// After Clear, IsEndLevel returns 1, which the test name reads as the win.
		Assert.Equal(1, slingshot.IsEndLevel());
	}

	[Fact]
	public void Enemy_HealthThresholdsHelmetAndDeathScore()
	{
		LoadTestLevel();
		var enemy = Find("Bighead(Clone)");
		// The hit before FirstShotDone leaves health at 2. After it, 0.9 shows no Hit child while
		// 0.2 does, and 1 activates Delete and shows 500.
		Hit(enemy, 5);
		Assert.Equal(2, enemy.GetComponent<EnemyUnitController>().health);
		FirstShotDone();
		Hit(enemy, 0.9f);
		Assert.False(Child(enemy, "Hit").activeSelf);
		Hit(enemy, 0.2f);
		Assert.True(Child(enemy, "Hit").activeSelf);
		Hit(enemy, 1);
		Assert.True(Child(enemy, "Delete").activeSelf);
		Assert.Equal("500", Find("HitEnemyText(Clone)").GetComponent<tk2dTextMesh>().text);

		var armored = Find("TrexSmall(Clone)");
		Hit(armored, 1.5f);
		Assert.True(Child(armored, "Helmet").activeSelf);
		// On the armored enemy, 1.5 keeps the helmet and 0.6 swaps it for HelmetDamage without
		// showing Hit. Two hits of 1 then kill it, and the score adds 785 to the 500 from the
		// first enemy.
		Hit(armored, 0.6f);
		Assert.False(Child(armored, "Helmet").activeSelf);
		Assert.True(Child(armored, "HelmetDamage").activeSelf);
		Assert.False(Child(armored, "Hit").activeSelf);
		Hit(armored, 1);
		Assert.True(Child(armored, "Hit").activeSelf);
		Hit(armored, 1);
		Assert.Equal((500 + 785).ToString(), Text(Find("Score")));
		Until(() => Count("TrexSmall(Clone)") + Count("Bighead(Clone)") == 0, 40);
	}

	[Fact]
	public void Enemy_KnockedOffTheFieldDiesOnceAndLeavesTheSlingshot()
	{
		EnterLevel(1, 1);
		Find("Bighead(Clone)").transform.position = new Vector3(9, -3, -1);
		Until(() => Count("Bighead(Clone)") == 0, 100);
		// The log must hold exactly one "play BigheadDie" line, so leaving the field kills the
		// enemy a single time.
		Assert.Single(log.ToString().Split('\n'), l => l == "play BigheadDie");
		Assert.Equal(1, Get<SlingshotController>("Slingshot").IsEndLevel());
	}

	[Fact]
	public void Block_ScoresOnlyOverFiftyShowsOneTextInTwoSecondsAndBreaks()
	{
		EnterLevel(1, 1);
		var block = Find("ColumnWoodMedium(Clone)");
		Run("frames 50");
		Hit(block, 5);
		Assert.Equal(2, block.GetComponent<ElementsController>().health);
		FirstShotDone();
		// A hit of 0.42 scores nothing and plays no sound, while 0.5 scores 59 and plays WoodHit.
		// A second 0.5 reaches 118 but still shows a single HitText.
		Hit(block, 0.42f);
		Assert.Equal("0", Text(Find("Score")));
		Assert.DoesNotContain("play WoodHit", log.ToString());
		Hit(block, 0.5f);
		Assert.Equal("59", Text(Find("Score")));
		Assert.Contains("play WoodHit", log.ToString());
		Hit(block, 0.5f);
		Assert.Equal("118", Text(Find("Score")));
		Assert.Equal(1, Count("HitText(Clone)"));
		Hit(block, 1);
		Run("frames 1");
		Assert.Equal(0, Count("ColumnWoodMedium(Clone)"));
		Assert.Equal(1, Count("Break(Clone)"));
	}

	[Fact]
	public void SceneMove_KeepsTheCameraWithinBoundsThatFollowTheScale()
	{
		EnterLevel(1, 1);
		var move = Find("Background1(Clone)").GetComponent<SceneMove>();
		// At scale 2 the camera starts at x 1, and the far move stops at 5. At scale 0.8 the
		// bounds widen to 7.1 and -1.1.
		move.SetCurrentScale(2);
		Assert.Equal(1, GameCamera.transform.position.x, 4);
		move.Move(-10000);
		Assert.Equal(5, GameCamera.transform.position.x, 4);
		move.SetCurrentScale(0.8f);
		move.Move(-10000);
		Assert.Equal(7.1f, GameCamera.transform.position.x, 4);
		move.Move(10000);
		Assert.Equal(-1.1f, GameCamera.transform.position.x, 4);
	}

	[Fact]
	public void SceneScale_StaysAtMostTwoWithTheCameraHeightFollowing()
	{
		EnterLevel(1, 1);
		var scale = Get<SceneScale>("Game");
		scale.InitScale(new Vector2(0, 0), new Vector2(20000, 0));
		// Touches starting 20000 apart and then meeting would shrink the view without limit, yet
		// the size stops at 2 and the camera y follows to -2.
		scale.Scale(new Vector2(0, 0), new Vector2(0, 0));
		Assert.Equal(2, GameCamera.orthographicSize);
		Assert.Equal(-2, GameCamera.transform.position.y, 4);
		scale.SetScale(1);
		Assert.Equal(1, GameCamera.orthographicSize);
	}

	[Fact]
	public void GameCamera_ZoomsOutForAUnitAboveTheViewUpToTwoAndFollowsWithinRange()
	{
		EnterLevel(1, 1);
		var camera = Get<GameCameraController>("GameCamera");
		camera.SetCurrentScale(1);
		// At scale 1, a move to -2.5 keeps size 1, -1 widens the view to 1.5, and 3 is capped at
		// 2. A move of -20 in x stops at 6.5.
		camera.Move(0, -2.5f);
		Assert.Equal(1, GameCamera.orthographicSize);
		camera.Move(0, -1);
		Assert.Equal(1.5f, GameCamera.orthographicSize);
		Assert.Equal(-2.5f, GameCamera.transform.position.y, 4);
		camera.Move(0, 3);
		Assert.Equal(2, GameCamera.orthographicSize);
		camera.Move(-20, 0);
		Assert.Equal(6.5f, GameCamera.transform.position.x, 4);
	}
}
