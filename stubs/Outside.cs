// Replacements for outside code: FlurryAndroid is an analytics stand-in that only prints that a
// session started; SwipeControl holds the menu's swipe position.
using UnityEngine;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey)
	{
		Runtime.Print("analytics session started");
	}
}

public class SwipeControl : MonoBehaviour
{
	public int currentValue;
}
