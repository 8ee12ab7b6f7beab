// Stand-in for Unity's Input: the host sets the mouse, touches and keys for the next frame; as in
// Unity, touch 0 also counts as the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape, UpArrow, DownArrow, LeftArrow }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static bool mouseDown, mouseUp;

		public static Vector3 mousePosition;

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(KeyCode key) { return held.ContainsKey(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

		/// <summary>The host's mouse: "down", "move" or "up" at a pixel position.</summary>
		public static void SetMouse(string action, float x, float y)
		{
			mousePosition = new Vector3(x, y, 0);
			mouseDown = action == "down";
			mouseUp = action == "up";
		}

		/// <summary>The host's touches for the next frame; touch 0 also moves and presses the mouse.</summary>
		public static void SetTouches(IList<Touch> next)
		{
			touches.Clear();
			touches.AddRange(next);
			if (touches.Count > 0)
				SetMouse(touches[0].phase == TouchPhase.Began ? "down" : touches[0].phase >= TouchPhase.Ended ? "up" : "move",
					touches[0].position.x, touches[0].position.y);
		}

		/// <summary>The host's key, held for the given number of frames.</summary>
		public static void HoldKey(KeyCode key, int frames)
		{
			held[key] = frames;
			pressed.Add(key);
		}

		internal static void Reset()
		{
			touches.Clear();
			held.Clear();
			EndFrame();
		}

		internal static void EndFrame()
		{
			mouseDown = mouseUp = false;
			pressed.Clear();
			foreach (var key in new List<KeyCode>(held.Keys))
				if (--held[key] <= 0)
					held.Remove(key);
			var still = touches.FindAll(t => t.phase < TouchPhase.Ended);
			touches.Clear();
			foreach (var t in still)
				touches.Add(new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary });
		}
	}
}
