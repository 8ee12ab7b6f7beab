// Replacement for the tk2d sprite toolkit: sprites carry only a list of sprite names (the art is
// blank), animated sprites run a clip of a set length, text meshes hold text, buttons send their
// message to a target object when tapped.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public string[] spriteNames = new string[0];
	public int spriteId;

	public int GetSpriteIdByName(string spriteName) { return Array.IndexOf(spriteNames, spriteName); }

	public string CurrentSprite { get { return spriteId >= 0 && spriteId < spriteNames.Length ? spriteNames[spriteId] : null; } }
}

/// <summary>A clip of clipLength seconds that stops by itself unless it loops; it advances only while its object is active.</summary>
public class tk2dAnimatedSprite : tk2dSprite
{
	public float clipLength = 1;
	public bool loop;
	public bool playAutomatically;
	float clipTime;
	bool playing;

	void Start()
	{
		if (playAutomatically)
			Play();
	}

	void Update()
	{
		if (!playing)
			return;
		clipTime += Time.deltaTime;
		if (clipTime >= clipLength)
		{
			if (loop)
				clipTime -= clipLength;
			else
				playing = false;
		}
	}

	public void Play() { playing = true; clipTime = 0; }

	/// <summary>Plays from a random point of the clip.</summary>
	public void PlayRandom() { playing = true; clipTime = (float)(new System.Random().NextDouble() * clipLength); }

	public bool isPlaying() { return playing; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public string shownText = "";
	public Vector3 scale = Vector3.one;
	public Color color = Color.white;

	public void Commit() { shownText = text; }
}

public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName;
	public bool hasParameter;
	public int parameter;
	public string normalSprite, hoverSprite, pressedSprite;

	public void ChangeStateSprite(string normal, string hover, string pressed)
	{
		normalSprite = normal;
		hoverSprite = hover;
		pressedSprite = pressed;
	}

	bool tapped;

	/// <summary>A tap: the wired message goes to the target in this button's next Update, as a touch would.</summary>
	public void Tap() { tapped = true; }

	void Update()
	{
		if (!tapped)
			return;
		tapped = false;
		if (hasParameter)
			targetObject.SendMessage(messageName, parameter);
		else
			targetObject.SendMessage(messageName);
	}
}
