// Stand-in for Unity's physics, kept plain: box colliders without rotation, bodies that sleep until
// their velocity is set, OnCollisionEnter when two colliders start to overlap, and bodies pushed out
// of a collider without a rigidbody: stopped on its top, else losing only the motion into it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CollisionDetectionMode { Discrete }

	public class PhysicMaterial
	{
		public float bounciness;
	}

	public class Collider : Component
	{
		public PhysicMaterial material = new PhysicMaterial();

		internal virtual Vector3 HalfSize { get { return Vector3.zero; } }

		internal bool Overlaps(Collider other)
		{
			Vector3 a = transform.position, b = other.transform.position, ha = HalfSize, hb = other.HalfSize;
			return Mathf.Abs(a.x - b.x) < ha.x + hb.x && Mathf.Abs(a.y - b.y) < ha.y + hb.y;
		}

		/// <summary>Hits when the ray's x and y fall inside the box.</summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit { point = ray.origin };
			Vector3 c = transform.position, h = HalfSize;
			return Mathf.Abs(ray.origin.x - c.x) <= h.x && Mathf.Abs(ray.origin.y - c.y) <= h.y;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Vector3 HalfSize
		{
			get
			{
				var s = transform.localScale;
				return new Vector3(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2, Mathf.Abs(size.z * s.z) / 2);
			}
		}
	}

	public class Rigidbody : Component
	{
		Vector3 velocity_;
		internal bool awake;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		public CollisionDetectionMode collisionDetectionMode;

		/// <summary>Setting the velocity wakes the body.</summary>
		public Vector3 velocity { get { return velocity_; } set { velocity_ = value; awake = true; } }

		internal void Sleep() { velocity_ = Vector3.zero; awake = false; }
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider a, Collider b)
		{
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		internal static void Reset()
		{
			ignored.Clear();
			touching.Clear();
			gravity = new Vector3(0, -9.81f, 0);
		}

		static bool Dynamic(Collider c)
		{
			var body = c.rigidbody;
			return body != null && !body.isKinematic;
		}

		internal static void Step(float dt)
		{
			var colliders = Runtime.objects.Where(o => o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<Collider>()).ToList();
			foreach (var body in colliders.Select(c => c.rigidbody).Where(b => b != null && b.awake && !b.isKinematic).Distinct())
			{
				if (body.useGravity)
					body.velocity += gravity * dt;
				body.transform.position += body.velocity * dt;
			}

			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					var pair = (a, b);
					if (!a.Overlaps(b))
					{
						touching.Remove(pair);
						continue;
					}
					if (touching.Contains(pair) || ignored.Contains(pair) || !(Dynamic(a) || Dynamic(b)))
						continue;
					touching.Add(pair);
					var relative = Velocity(a) - Velocity(b);
					StopOn(a, b);
					StopOn(b, a);
					a.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = relative });
					b.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = relative * -1 });
				}
		}

		static Vector3 Velocity(Collider c)
		{
			return c.rigidbody != null ? c.rigidbody.velocity : Vector3.zero;
		}

		/// <summary>
		/// A moving body that meets a collider with no rigidbody is pushed out to its surface: coming
		/// down onto its top, it stops and sleeps; else it loses only the velocity that points into it.
		/// </summary>
		static void StopOn(Collider moving, Collider fixedCollider)
		{
			var body = moving.rigidbody;
			if (fixedCollider.rigidbody != null || body == null || !body.awake || body.isKinematic)
				return;
			Vector3 p = moving.transform.position, q = fixedCollider.transform.position;
			Vector3 h = moving.HalfSize, k = fixedCollider.HalfSize;
			float pushX = h.x + k.x - Mathf.Abs(p.x - q.x), pushY = h.y + k.y - Mathf.Abs(p.y - q.y);
			Vector3 v = body.velocity;
			bool onTop = pushY <= pushX && p.y >= q.y;
			if (pushY <= pushX)
			{
				p.y += onTop ? pushY : -pushY;
				v.y = onTop ? Mathf.Max(v.y, 0) : Mathf.Min(v.y, 0);
			}
			else
			{
				p.x += p.x >= q.x ? pushX : -pushX;
				v.x = p.x >= q.x ? Mathf.Max(v.x, 0) : Mathf.Min(v.x, 0);
			}
			moving.transform.position = p;
			if (onTop && body.velocity.y < 0)
				body.Sleep();
			else
				body.velocity = v;
		}
	}
}
