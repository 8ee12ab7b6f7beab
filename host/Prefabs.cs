// The prefabs the factories and GameController load by path, and the ones the scenes and other
// prefabs refer to, built in code. Art is blank: names only.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class Prefabs
	{
		/// <summary>
		/// Only these unit names are built. Load returns null for any other path under Units/Our.
		/// </summary>
		static readonly string[] units = { "Frog", "Mosquito", "Shrimp", "Snake", "Turtle" };
		static readonly string[] enemies = { "Bighead", "Treebraker", "Treeshaker", "Trex" };
		/// <summary>
		/// The value is an element's starting health: glass 1, wood 2, stone 4.
		/// </summary>
		static readonly Dictionary<string, float> materials = new Dictionary<string, float> { { "Glass", 1 }, { "Wood", 2 }, { "Stone", 4 } };
		/// <summary>
		/// The base collider size of each shape, which a size word then scales.
		/// </summary>
		static readonly Dictionary<string, Vector3> shapes = new Dictionary<string, Vector3> {
			{ "Ball", new Vector3(0.2f, 0.2f) }, { "Column", new Vector3(0.1f, 0.5f) }, { "Cube", new Vector3(0.25f, 0.25f) },
			{ "Triangle", new Vector3(0.25f, 0.25f) }, { "TriangleLeft", new Vector3(0.25f, 0.25f) }, { "TriangleRight", new Vector3(0.25f, 0.25f) } };
		/// <summary>
		/// Scale factors for an element's collider.
		/// </summary>
		static readonly Dictionary<string, float> sizes = new Dictionary<string, float> {
			{ "Small", 0.6f }, { "Medium", 1 }, { "Large", 1.5f }, { "ExtraLarge", 2 } };
		/// <summary>
		/// Collider sizes for hills, looked up by the size part of a hill's name.
		/// </summary>
		static readonly Dictionary<string, Vector3> hills = new Dictionary<string, Vector3> {
			{ "Small", new Vector3(0.6f, 0.3f) }, { "Medium", new Vector3(1, 0.5f) }, { "Large", new Vector3(1.5f, 0.8f) } };

		/// <summary>
		/// These shared prefabs are each built once, on first use. Every element or enemy built
		/// afterwards refers to the same object.
		/// </summary>
		static readonly Lazy<GameObject> hitText = Make(() => Text<HitTextController>("HitText"));
		static readonly Lazy<GameObject> hitEnemyText = Make(() => Text<HitEnemyTextController>("HitEnemyText"));
		static readonly Lazy<GameObject> breakAnimation = Make(() =>
		{
			var go = Animation("Break", null, 0.5f, false);
			go.GetComponent<tk2dAnimatedSprite>().playAutomatically = true;
			go.AddComponent<AudioSource>();
			go.AddComponent<DeleteAnimationController>();
			return go;
		});
		static readonly Lazy<GameObject> bomb = Make(() =>
		{
			var go = Scenes.Obj("Bomb");
			go.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.1f);
			go.AddComponent<BombController>();
			return go;
		});
		static readonly Lazy<GameObject> cloud0 = Make(() => Scenes.Obj("Cloud0"));
		static readonly Lazy<GameObject> cloud1 = Make(() => Scenes.Obj("Cloud1"));

		/// <summary>
		/// Nothing is built when the class loads. The builder runs, and its result goes through
		/// Runtime.Prefab, at the first read of Value.
		/// </summary>
		static Lazy<GameObject> Make(Func<GameObject> build) { return new Lazy<GameObject>(() => Runtime.Prefab(build())); }

		/// <summary>The prefab for a Resources path, or null when there is none.</summary>
		public static GameObject Load(string path)
		{
			// The path's last part is the prefab's name. For example,
			// "Prefab/Elements/Wood/CubeWoodLarge" has four parts and reaches Element with
			// material "Wood" and name "CubeWoodLarge". Hill paths are tested before the general
			// element case, so their folder name is never read as a material.
			var parts = path.Split('/');
			string name = parts[parts.Length - 1];
			GameObject go = null;
			if (path.StartsWith("Prefab/Background/Background") && parts.Length == 4)
				go = Background(parts[2]);
			else if (path.StartsWith("Prefab/Elements/Hill/Hill"))
				go = Hill(name);
			else if (path.StartsWith("Prefab/Elements/") && parts.Length == 4)
				go = Element(parts[2], name);
			else if (path.StartsWith("Prefab/Units/Enemy/"))
				go = Enemy(name);
			else if (path.StartsWith("Prefab/Units/Our/") && Array.IndexOf(units, name) >= 0)
				go = Unit(name);
			// Unlike the lazy fields, each call builds a fresh object, so two loads of the same
			// path give two separate prefabs.
			return go == null ? null : Runtime.Prefab(go);
		}

		/// <summary>
		/// This builds a new object on every call. The controller's clips carry names only.
		/// </summary>
		public static GameObject BackgroundSound()
		{
			var go = Scenes.Obj("BackgroundSound");
			go.AddComponent<AudioSource>();
			var sound = go.AddComponent<BackgroundSoundController>();
			sound.mainMusic = new AudioClip("MenuMusic");
			sound.gameMusic = new AudioClip("GameMusic");
			sound.startLevelSound = new AudioClip("LevelStart");
			sound.clearLevelSound = new AudioClip("LevelCleared");
			sound.faildLevelSound = new AudioClip("LevelFailed");
			return Runtime.Prefab(go);
		}

		static GameObject Text<T>(string name) where T : MonoBehaviour, new()
		{
			var go = Scenes.Text(name, null, 0, 0);
			go.AddComponent<T>();
			return go;
		}

		static GameObject Animation(string name, GameObject parent, float length, bool loop)
		{
			var go = Scenes.Obj(name, parent);
			var animation = go.AddComponent<tk2dAnimatedSprite>();
			animation.clipLength = length;
			animation.loop = loop;
			return go;
		}

		static GameObject Body(string name, Vector3 size)
		{
			var go = Scenes.Obj(name);
			go.AddComponent<AudioSource>();
			go.AddComponent<BoxCollider>().size = size;
			go.AddComponent<Rigidbody>();
			return go;
		}

		static GameObject Background(string name)
		{
			int stage;
			// Only Background1 through Background5 are built. For example, "Background0",
			// "Background6" and "BackgroundX" all give null.
			if (!int.TryParse(name.Substring("Background".Length), out stage) || stage < 1 || stage > 5)
				return null;
			var go = Scenes.Obj(name);
			go.tag = "Background";
			var move = go.AddComponent<SceneMove>();
			move.groundLayer = Scenes.Obj("GroundLayer", go);
			move.grassLayer = Scenes.Obj("GrassLayer", go);
			move.treeLayer = Scenes.Obj("TreeLayer", go);
			move.skyLayer = Scenes.Obj("SkyLayer", go);
			// The layers' speeds fall from ground 1 to sky 0.2.
			move.groundLayerSpeed = 1;
			move.grassLayerSpeed = 0.8f;
			move.treeLayerSpeed = 0.5f;
			move.skyLayerSpeed = 0.2f;
			return go;
		}

		static GameObject Hill(string name)
		{
			// The name must be "Hill", then a kind, then a size key. For example, "HillFullLarge"
			// gets a collider of (1.5, 0.8, 0).
			foreach (var kind in new[] { "Left", "Right", "Square", "Full" })
				foreach (var size in hills)
					if (name == "Hill" + kind + size.Key)
					{
						var go = Scenes.Obj(name);
						go.AddComponent<BoxCollider>().size = size.Value;
						return go;
					}
			return null;
		}

		static GameObject Element(string material, string name)
		{
			if (!materials.ContainsKey(material) || !name.Contains(material))
				return null;
			// The shape is the text before the first occurrence of the material and the size is
			// the text after it. For example, "ColumnStoneLarge" gives Column and Large.
			string shape = name.Substring(0, name.IndexOf(material)), size = name.Substring(name.IndexOf(material) + material.Length);
			// A Ball takes no size word: "BallGlass" is built, but "BallGlassSmall" gives null.
			// Every other shape needs a key from sizes.
			if (!shapes.ContainsKey(shape) || (shape == "Ball" ? size != "" : !sizes.ContainsKey(size)))
				return null;
			// For example, ColumnStoneLarge gives (0.1, 0.5, 0) × 1.5 = (0.15, 0.75, 0), and its
			// health is 4 from materials.
			var go = Body(name, shapes[shape] * (shape == "Ball" ? 1 : sizes[size]));
			go.GetComponent<AudioSource>().clip = new AudioClip(material + "Hit");
			var element = go.AddComponent<ElementsController>();
			element.health = materials[material];
			element.destroyAnimation = breakAnimation.Value;
			element.hitText = hitText.Value;
			return go;
		}

		static GameObject Enemy(string name)
		{
			// A trailing "Small" is cut off to find the kind. For example, "TrexSmall" becomes
			// Trex, scaled to 0.7, and shares Trex's die clip name.
			string kind = name.EndsWith("Small") ? name.Substring(0, name.Length - 5) : name;
			if (Array.IndexOf(enemies, kind) < 0)
				return null;
			var go = Body(name, new Vector3(0.3f, 0.3f, 0.3f));
			if (kind != name)
				go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			var enemy = go.AddComponent<EnemyUnitController>();
			// Every enemy kind and size starts with the same health of 2.
			enemy.health = 2;
			enemy.hit = Scenes.Obj("Hit", go);
			enemy.idleA = Animation("IdleA", go, 1, true);
			// Only IdleA plays by itself. The other animations wait to be started.
			enemy.idleA.GetComponent<tk2dAnimatedSprite>().playAutomatically = true;
			enemy.idleB = Animation("IdleB", go, 1, false);
			enemy.delete = Animation("Delete", go, 0.5f, false);
			enemy.helmet = Scenes.Obj("Helmet", go);
			enemy.helmetDamage = Scenes.Obj("HelmetDamage", go);
			enemy.hitText = hitEnemyText.Value;
			enemy.dieAudioClip = new AudioClip(kind + "Die");
			return go;
		}

		static GameObject Unit(string name)
		{
			// Every unit gets the same 0.2 cube collider. Units differ only in their clip names
			// and in the Mosquito and Turtle extras below.
			var go = Body(name, new Vector3(0.2f, 0.2f, 0.2f));
			var unit = go.AddComponent<UnitController>();
			unit.hitSprite = Scenes.Obj("Hit", go);
			unit.flyAnimation = Animation("Fly", go, 0.5f, true);
			unit.flyAnimation.GetComponent<tk2dAnimatedSprite>().playAutomatically = true;
			unit.idleAAnimation = Animation("IdleA", go, 1, true);
			unit.idleBAnimation = Animation("IdleB", go, 1, false);
			unit.idleCAnimation = Animation("IdleC", go, 1, false);
			unit.idleDAnimation = Animation("IdleD", go, 1, false);
			unit.idleEAnimation = Animation("IdleE", go, 1, false);
			unit.deleteAnimation = Animation("Delete", go, 0.5f, false);
			unit.Cloud0 = cloud0.Value;
			unit.Cloud1 = cloud1.Value;
			unit.flyAudioClip = new AudioClip(name + "Fly");
			unit.dieAudioClip = new AudioClip(name + "Die");
			if (name == "Mosquito")
				unit.mosquitoPrefab = go;
			if (name == "Turtle")
			{
				// Only the Turtle gets the bomb animation, the bomb clip and the shared Bomb
				// prefab.
				unit.bombAnimation = Animation("Bomb", go, 0.6f, false);
				unit.bombAudioClip = new AudioClip("Bomb");
				unit.bombPrefab = bomb.Value;
			}
			return go;
		}
	}
}
