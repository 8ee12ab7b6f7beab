// Stand-in for Unity's Camera (orthographic, centred on its position), audio and LineRenderer.
// Audio prints what it plays instead of playing it.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 1;
		public Color backgroundColor;
		public Rect rect = new Rect(0, 0, 1, 1);

		public int pixelWidth { get { return Screen.width; } }

		public static Camera mainCamera
		{
			get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
		}

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		static void Print(string what, AudioClip sound)
		{
			Runtime.Print(what + " " + (sound is null ? "nothing" : sound.name) + (AudioListener.volume == 0 ? " (muted)" : ""));
		}

		/// <summary>
		/// isPlaying stays true here until Stop, unlike Unity, where it turns false when a
		/// non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; Print("play", clip); }
		public void PlayOneShot(AudioClip sound) { Print("play", sound); }
		public void Stop() { isPlaying = false; Print("stop", clip); }
	}

	public class Shader
	{
		public string name;
		/// <summary>
		/// Any name gives a shader here, unlike Unity, which returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material
	{
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
	}

	public class LineRenderer : Component
	{
		public Material material;
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}
}
