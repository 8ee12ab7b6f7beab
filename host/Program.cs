// The start: does Unity's part for the game's scripts. Builds the scenes and prefabs in code, loads
// MainMenu, runs frames and passes typed input on (see Commands).
using System;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public const string PrefsFile = "playerprefs.txt";

		public static void Main(string[] args)
		{
			Start(Array.IndexOf(args, "--device") >= 0, PrefsFile);
			string line;
			while (!Runtime.QuitRequested && (line = Console.ReadLine()) != null)
				Commands.Run(line);
			PlayerPrefs.Save();
		}

		/// <summary>Reads the saved prefs, registers the scenes and prefabs and opens the main menu.</summary>
		public static void Start(bool device, string prefsFile)
		{
			Application.isEditor = !device;
			PlayerPrefs.Load(prefsFile);
			Scenes.Register();
			Runtime.LoadScene("MainMenu");
			Runtime.Frame();
		}
	}
}
