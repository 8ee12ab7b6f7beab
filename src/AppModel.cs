using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// The player's progress: 5 stages of 21 levels, all zero-based; the current level is the level
	/// within the current stage. Kept in PlayerPrefs.
	/// </summary>
	public class AppModel
	{
		public const int STAGE_COUNT = 5;
		public const int LEVEL_COUNT = 21;

		private static AppModel instance;

		private int currentStage = 0;
		private int currentLevel = 0;
		private bool playSound = true;
		private bool[,] unlocked = new bool[STAGE_COUNT, LEVEL_COUNT];
		private int[,] scores = new int[STAGE_COUNT, LEVEL_COUNT];
		private int[,] stars = new int[STAGE_COUNT, LEVEL_COUNT];

		public static AppModel GetInstance()
		{
			if (instance == null)
			{
				instance = new AppModel();
				instance.Load();
			}
			return instance;
		}

		public int GetCurrentStage()
		{
			return currentStage;
		}

		public void SetCurrentStage(int stage)
		{
			currentStage = stage;
		}

		public int GetCurrentLevel()
		{
			return currentLevel;
		}

		public void SetCurrentLevel(int level)
		{
			currentLevel = level;
		}

		/// <summary>
		/// The next level of the current stage; after the last one it wraps to the first.
		/// </summary>
		public void SelectNextLevel()
		{
			currentLevel = (currentLevel + 1) % LEVEL_COUNT;
		}

		/// <summary>
		/// Unlocks the level after the current one; after a stage's last level, the next stage's
		/// first level; after the last stage, nothing.
		/// </summary>
		public void UnlockNextLevel()
		{
			if (currentLevel + 1 < LEVEL_COUNT)
			{
				unlocked[currentStage, currentLevel + 1] = true;
			}
			else if (currentStage + 1 < STAGE_COUNT)
			{
				unlocked[currentStage + 1, 0] = true;
			}
		}

		public bool IsLevelUnlocked(int level)
		{
			return unlocked[currentStage, level];
		}

		public bool IsUnlockedStage(int stage)
		{
			return unlocked[stage, 0];
		}

		public int GetScore()
		{
			return scores[currentStage, currentLevel];
		}

		public void SetScore(int score)
		{
			scores[currentStage, currentLevel] = score;
		}

		public void SetStars(int count)
		{
			stars[currentStage, currentLevel] = count;
		}

		public int GetStars(int level)
		{
			return stars[currentStage, level];
		}

		public int GetScoreForStage(int stage)
		{
			int sum = 0;
			for (int level = 0; level < LEVEL_COUNT; level++)
			{
				sum += scores[stage, level];
			}
			return sum;
		}

		public int GetStarsForStage(int stage)
		{
			int sum = 0;
			for (int level = 0; level < LEVEL_COUNT; level++)
			{
				sum += stars[stage, level];
			}
			return sum;
		}

		public bool IsPlaySound()
		{
			return playSound;
		}

		/// <summary>
		/// The sound switch is stored at once.
		/// </summary>
		public void PlaySound(bool play)
		{
			playSound = play;
			PlayerPrefs.SetInt("sound", play ? 1 : 0);
			PlayerPrefs.Save();
		}

		public void Save()
		{
			for (int stage = 0; stage < STAGE_COUNT; stage++)
			{
				for (int level = 0; level < LEVEL_COUNT; level++)
				{
					string key = stage + "_" + level;
					PlayerPrefs.SetInt("unlocked_" + key, unlocked[stage, level] ? 1 : 0);
					PlayerPrefs.SetInt("score_" + key, scores[stage, level]);
					PlayerPrefs.SetInt("stars_" + key, stars[stage, level]);
				}
			}
			PlayerPrefs.SetInt("sound", playSound ? 1 : 0);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Reads the saved progress; where nothing is saved only the first level of the first stage
		/// is unlocked and sound is on. The current stage and level stay as they are.
		/// </summary>
		public void Load()
		{
			for (int stage = 0; stage < STAGE_COUNT; stage++)
			{
				for (int level = 0; level < LEVEL_COUNT; level++)
				{
					string key = stage + "_" + level;
					int firstLevel = (stage == 0 && level == 0) ? 1 : 0;
					unlocked[stage, level] = PlayerPrefs.GetInt("unlocked_" + key, firstLevel) == 1;
					scores[stage, level] = PlayerPrefs.GetInt("score_" + key, 0);
					stars[stage, level] = PlayerPrefs.GetInt("stars_" + key, 0);
				}
			}
			playSound = PlayerPrefs.GetInt("sound", 1) == 1;
		}
	}
}
