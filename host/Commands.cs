// The host's commands, one a line: frames N; send OBJECT MESSAGE [INT]; mouse down|move|up X Y;
// touch PHASE X Y [PHASE X Y]; key NAME [FRAMES]; show [NAME]; quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static class Commands
	{
		public static void Run(string line)
		{
			// Splitting with RemoveEmptyEntries makes runs of spaces count as one, and an empty or
			// blank line does nothing.
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			try
			{
				switch (words[0])
				{
				case "frames":
					Runtime.Frames(int.Parse(words[1]));
					break;
				case "send":
					// Without a fourth word the parameter stays null, and Send then accepts a
					// button with any parameter.
					Send(words[1], words[2], words.Length > 3 ? int.Parse(words[3]) : (int?)null);
					break;
				case "mouse":
					Input.SetMouse(words[1], Number(words[2]), Number(words[3]));
					// The input is only set here. The single frame that follows lets the game's
					// scripts read it.
					Runtime.Frame();
					break;
				case "touch":
					var touches = new List<Touch>();
					// Words are read in groups of three after the command name. An unfinished
					// trailing group is dropped, and each finger's id is its index. For example,
					// "touch began 10 20 moved 30 40" gives finger 0 at (10, 20) and finger 1 at
					// (30, 40).
					for (int i = 1; i + 2 < words.Length; i += 3)
						touches.Add(new Touch { fingerId = touches.Count, phase = Enum.Parse<TouchPhase>(words[i], true), position = new Vector2(Number(words[i + 1]), Number(words[i + 2])) });
					Input.SetTouches(touches);
					Runtime.Frame();
					break;
				case "key":
					// With no count the key is held for one frame. The same count sets how many
					// frames are run, so the hold and the frames end together.
					int frames = words.Length > 2 ? int.Parse(words[2]) : 1;
					Input.HoldKey(Enum.Parse<KeyCode>(words[1], true), frames);
					Runtime.Frames(frames);
					break;
				case "show":
					Show(words.Length > 1 ? words[1] : null);
					break;
				case "quit":
					Runtime.QuitRequested = true;
					break;
				default:
					Runtime.Output.WriteLine("unknown command " + words[0]);
					break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				// Missing words raise IndexOutOfRangeException, bad numbers FormatException and
				// unknown phase or key names ArgumentException. Each of these prints the usage
				// line instead of ending the loop that feeds lines in.
				Runtime.Output.WriteLine("usage: frames N | send OBJECT MESSAGE [INT] | mouse down|move|up X Y | touch PHASE X Y [PHASE X Y] | key NAME [FRAMES] | show [NAME] | quit");
			}
		}

		/// <summary>
		/// The invariant culture makes "0.5" parse the same on every system locale.
		/// </summary>
		static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

		/// <summary>A tap on the on-screen button wired to that message, then one frame.</summary>
		static void Send(string target, string message, int? parameter)
		{
			// The first match in Runtime.Objects order wins. A button only counts if it is active
			// and some enabled camera has its position on screen, so a button on a hidden menu
			// cannot be sent.
			var button = Runtime.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<tk2dButton>())
				.FirstOrDefault(b => b != null && b.targetObject.name == target && b.messageName == message
					&& (parameter == null || b.parameter == parameter) && ViewOf(b.gameObject) != null);
			if (button == null)
			{
				Runtime.Output.WriteLine("no button on screen sends " + target + " " + message + " " + parameter);
				return;
			}
			button.Tap();
			Runtime.Frame();
		}

		static IEnumerable<Camera> EnabledCameras()
		{
			// Both the object's active state and the camera's enabled flag are checked. A disabled
			// camera on an active object counts as no view.
			return Runtime.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled);
		}

		/// <summary>The first enabled camera whose view holds the object, or null.</summary>
		public static Camera ViewOf(GameObject go)
		{
			var p = go.transform.position;
			return EnabledCameras().FirstOrDefault(c =>
			{
				var s = c.WorldToScreenPoint(p);
				// The bounds are inclusive and the depth (z) is ignored. The first enabled camera,
				// in object order, that puts the position inside the screen rectangle is the one
				// returned.
				return s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
			});
		}

		static void Show(string filter)
		{
			var output = Runtime.Output;
			output.WriteLine("scene " + Runtime.SceneName);
			// The state line is printed only while an object named GameController exists, which
			// among the scenes built here is only Game.
			if (GameObject.Find("GameController") != null)
				output.WriteLine("state " + GameController.currentState + " next " + GameController.nextState);
			output.WriteLine("cameras " + string.Join(" ", EnabledCameras().Select(c => c.name)));
			// ToList takes the matching objects before printing starts.
			foreach (var go in Runtime.Objects.Where(o => o.activeInHierarchy && Matches(o, filter)).ToList())
			{
				var camera = ViewOf(go);
				var screen = camera == null ? "off screen" : "screen " + camera.WorldToScreenPoint(go.transform.position);
				output.WriteLine(go.name + " " + go.transform.position + " " + screen + Shows(go));
			}
		}

		/// <summary>The object's name, or one of its parents' names, holds the filter.</summary>
		static bool Matches(GameObject go, string filter)
		{
			// The match walks up the parent chain and is case-sensitive. For example, "show
			// Level3" lists Level3 and its children Locked, Star1, Star2 and Star3.
			return filter == null || go.name.Contains(filter) || (go.transform.parent != null && Matches(go.transform.parent.gameObject, filter));
		}

		static string Shows(GameObject go)
		{
			var shown = "";
			var text = go.GetComponent<tk2dTextMesh>();
			if (text != null)
				shown += " text \"" + text.shownText + "\"";
			var sprite = go.GetComponent<tk2dSprite>();
			// An animated sprite is tested first, so it reports only playing or stopped. A plain
			// sprite reports its current frame name.
			if (sprite is tk2dAnimatedSprite animation)
				shown += animation.isPlaying() ? " playing" : " stopped";
			else if (sprite != null)
				shown += " sprite " + sprite.CurrentSprite;
			var swipe = go.GetComponent<SwipeControl>();
			if (swipe != null)
				shown += " at " + swipe.currentValue;
			return shown;
		}
	}
}
