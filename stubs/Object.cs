// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform. Instantiate copies a hierarchy; Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool IsGone { get { return destroyed; } }

		/// <summary>As in Unity, a destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.IsGone, bNull = b is null || b.IsGone;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsGone; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be cloned here; Unity also takes a Component and clones its
			// whole GameObject.
			var source = (GameObject)original;
			return Instantiate(original, source.transform.position, source.transform.localRotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var copy = CopyTree((GameObject)original, null, map);
			copy.name = original.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (var component in map.Values.OfType<Component>())
				Remap(component, map);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, isStatic = source.isStatic };
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParentRaw(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (var component in source.components.Where(c => !(c is Transform)))
			{
				var clone = CopyComponent(component);
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[component] = clone;
			}
			foreach (var child in source.transform.children.ToList())
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>
		/// Engine components copy whole; the game's scripts get their public (serialized) fields
		/// copied onto a new instance, as Unity does.
		/// </summary>
		static Component CopyComponent(Component source)
		{
			var type = source.GetType();
			if (type.Assembly == typeof(Object).Assembly)
			{
				var clone = (Component)source.MemberwiseClone();
				if (clone is MonoBehaviour behaviour)
					behaviour.started = false;
				return clone;
			}
			var copy = (Component)Activator.CreateInstance(type);
			// Only public fields are copied, and an array or list is shared with the source; Unity
			// also copies private fields marked SerializeField and gives the clone its own arrays
			// and lists.
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				field.SetValue(copy, field.GetValue(source));
			return copy;
		}

		/// <summary>References into the copied hierarchy, its root included, point at the copies.</summary>
		static void Remap(Component component, Dictionary<Object, Object> map)
		{
			for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = field.GetValue(component);
					if (value is Object reference && map.TryGetValue(reference, out var mapped))
						field.SetValue(component, mapped);
				}
			}
		}

		/// <summary>
		/// Deferred to the end of the frame, where each queued entry is taken as a GameObject;
		/// Unity also accepts a Component and then removes only that component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Runtime.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			((GameObject)obj).transform.root.gameObject.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool activeSelf_ = true;
		public string tag = "Untagged";
		public bool isStatic;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Runtime.objects.Add(this);
		}

		public bool activeSelf { get { return activeSelf_; } }
		public bool active { get { return activeSelf_; } set { activeSelf_ = value; } }
		public void SetActive(bool value) { activeSelf_ = value; }
		public bool activeInHierarchy
		{
			get { return activeSelf_ && !IsGone && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake runs here, unlike Unity, which calls it as soon as a script is added.
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public static GameObject Find(string name)
		{
			return Runtime.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Runtime.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}

		/// <summary>Calls the method of that name, private too, on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var component in components.ToList())
			{
				var method = Runtime.FindMethod(component.GetType(), methodName);
				// A message no component handles is dropped silently; Unity by default logs an
				// error when nothing receives it.
				if (method != null)
					method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal override bool IsGone { get { return gameObject.IsGone; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	/// <summary>World position = parent position + local position; rotation and scale are not inherited.</summary>
	public class Transform : Component, IEnumerable
	{
		Transform parent_;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get { return parent_ is null ? localPosition : parent_.position + localPosition; }
			set { localPosition = parent_ is null ? value : value - parent_.position; }
		}

		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get { return parent_; }
			set { var world = position; SetParentRaw(value); position = world; }
		}

		internal void SetParentRaw(Transform value)
		{
			parent_?.children.Remove(this);
			parent_ = value;
			parent_?.children.Add(this);
		}

		public Transform root { get { return parent_ is null ? this : parent_.root; } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}
}
