using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host as a new user would, with PlayerPrefs in a temporary file.</summary>
public abstract class Play : IDisposable
{
	protected readonly StringWriter log = new StringWriter();
	protected readonly string prefs = Path.GetTempFileName();

	protected Play() { Start(); }

	public void Dispose() { File.Delete(prefs); }

	/// <summary>Saves the given int prefs ("key=value"), then starts the host again on that file.</summary>
	protected void Start(bool device = false, params string[] saved)
	{
		if (saved.Length > 0)
			File.WriteAllLines(prefs, saved.Select(s => "i\t" + s.Replace('=', '\t')));
		Runtime.Output = log;
		Runtime.Reset();
		Loader.currentScene = null;
		Program.Start(device, prefs);
	}

	protected static void Run(params string[] lines)
	{
		foreach (var line in lines)
			Commands.Run(line);
	}

	protected static GameObject Find(string name) { return Runtime.Objects.First(o => o.name == name); }
	protected static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
	protected static GameObject Child(string parent, string name) { return Child(Find(parent), name); }
	protected static GameObject Child(GameObject parent, string name)
	{
		return parent.transform.Cast<UnityEngine.Transform>().First(t => t.name == name).gameObject;
	}
	protected static string Text(GameObject go) { return go.GetComponent<tk2dTextMesh>().shownText; }
	protected static string Sprite(GameObject go) { return go.GetComponent<tk2dSprite>().CurrentSprite; }
	protected static bool Enabled(string camera) { return Get<Camera>(camera).enabled; }
	protected static int Count(string name) { return Runtime.Objects.Count(o => o.name == name); }
	protected static Camera GameCamera { get { return Get<Camera>("GameCamera"); } }
	protected static GameController.GameState State { get { return GameController.currentState; } }

	protected static void Until(Func<bool> done, int frames = 600)
	{
		for (int i = 0; i < frames && !done(); i++)
			Runtime.Frame();
		Assert.True(done());
	}

	/// <summary>Through the menu's buttons into a level, until its first unit sits on the sling.</summary>
	protected static void EnterLevel(int stage, int level)
	{
		Run("send MainMenu OnPlay", "send MainMenu OnLocation " + stage, "send MainMenu OnLevel " + level, "frames 2");
		Until(() => Runtime.SceneName == "Game" && State == GameController.GameState.eSlingshotOff);
	}

	protected static Vector3 Pouch
	{
		get { var p = Find("Slingshot").transform.position; return new Vector3(p.x - 0.03f, p.y + 0.35f, 0); }
	}

	protected static void Mouse(string action, Vector3 world)
	{
		var p = GameCamera.WorldToScreenPoint(world);
		Run(FormattableString.Invariant($"mouse {action} {p.x} {p.y}"));
	}

	/// <summary>Press on the pouch, drag by the pull, release.</summary>
	protected static void Shoot(float pullX, float pullY)
	{
		var to = Pouch + new Vector3(pullX, pullY, 0);
		Mouse("down", Pouch);
		Mouse("move", to);
		Mouse("up", to);
	}

	// The pull that sends the frog of level 1 of stage 1 through the column onto the enemy.
	protected static void ShootHit() { Shoot(-0.32f, -0.1775f); }
	protected static void ShootMiss() { Shoot(-0.04f, -0.02f); }

	protected static GameObject Shot { get { return GameObject.FindGameObjectWithTag("Shot"); } }
}
