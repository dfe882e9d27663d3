/*
 * Stand-in for Unity's physics, kept to boxes: bodies integrate gravity and AddForce each fixed
 * step unless kinematic; overlapping enabled colliders where one side has a body send trigger or
 * collision messages; a dynamic 2D body resting on a static solid collider stays on top of it;
 * OverlapCircle and Raycast test boxes.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 Center { get { return transform.position; } }
		internal virtual Vector3 Size { get { return Vector3.zero; } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.GetComponent<Rigidbody>() != null) return t.gameObject.GetComponent<Rigidbody>();
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 Center { get { return transform.position + center; } }
		/// <summary>
		/// The box stays axis-aligned and uses only the object's own localScale, ignoring rotation
		/// and parent scale, unlike Unity, which rotates the box and uses the world scale for size
		/// and center.
		/// </summary>
		internal override Vector3 Size { get { Vector3 s = transform.localScale; return new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), size.z * Mathf.Abs(s.z)); } }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 size = Vector2.one;
		internal Vector2 Center { get { return (Vector2)transform.position; } }
		internal Vector2 Size { get { Vector3 s = transform.localScale; return new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)); } }
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.GetComponent<Rigidbody2D>() != null) return t.gameObject.GetComponent<Rigidbody2D>();
				return null;
			}
		}
	}

	public class BoxCollider2D : Collider2D { }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool isKinematic;
		internal Vector3 force;
		public void AddForce(Vector3 f) { force += f; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public float gravityScale = 1;
		public bool isKinematic;
		internal Vector2 force;
		public void AddForce(Vector2 f) { force += f; }
	}

	public struct ContactPoint
	{
		public Collider otherCollider;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Object, Object)> touching = new HashSet<(Object, Object)>();

		static bool Live(Component c) { return c != null && !c.destroyed && c.gameObject.activeInHierarchy; }

		internal static void Simulate(float dt)
		{
			List<GameObject> all = Engine.AllObjects().Where(g => g.activeInHierarchy).ToList();
			foreach (Rigidbody b in all.SelectMany(g => g.components.OfType<Rigidbody>()))
			{
				if (!b.isKinematic)
				{
					b.velocity += gravity * dt + b.force * (dt / b.mass);
					b.transform.position += b.velocity * dt;
				}
				b.force = Vector3.zero;
			}
			List<Collider2D> colliders2D = all.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
			foreach (Rigidbody2D b in all.SelectMany(g => g.components.OfType<Rigidbody2D>()))
			{
				if (!b.isKinematic)
				{
					b.velocity += Physics2D.gravity * (b.gravityScale * dt) + b.force * (dt / b.mass);
					b.transform.position += (Vector3)(b.velocity * dt);
					Collider2D own = b.GetComponent<Collider2D>();
					// Only a falling 2D body landing on a static solid collider is stopped; 3D
					// bodies and other pairs pass through each other, unlike Unity, which resolves
					// every solid contact.
					if (own != null && own.enabled && !own.isTrigger && b.velocity.y <= 0)
						foreach (Collider2D ground in colliders2D)
							if (!ground.isTrigger && ground.attachedRigidbody == null && Overlap(own.Center, own.Size, ground.Center, ground.Size))
							{
								float top = ground.Center.y + ground.Size.y / 2 + own.Size.y / 2;
								b.transform.position = new Vector3(b.transform.position.x, top, b.transform.position.z);
								b.velocity = new Vector2(b.velocity.x, 0);
							}
				}
				b.force = Vector2.zero;
			}

			HashSet<(Object, Object)> now = new HashSet<(Object, Object)>();
			List<Collider> colliders = all.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
			foreach (Collider a in colliders.Where(c => c.attachedRigidbody != null).ToList())
				foreach (Collider o in colliders)
					if (o != a && !(o.attachedRigidbody != null && now.Contains((o, a))) && o.attachedRigidbody != a.attachedRigidbody
						&& Live(a) && Live(o) && a.enabled && o.enabled && Overlap(a.Center, a.Size, o.Center, o.Size))
					{
						now.Add((a, o));
						bool entered = !touching.Contains((a, o)) && !touching.Contains((o, a));
						// No exit messages and no OnCollisionStay are ever sent, unlike Unity,
						// which also sends OnTriggerExit, OnCollisionStay and OnCollisionExit.
						if (a.isTrigger || o.isTrigger)
						{
							if (entered) { Tell(a, "OnTriggerEnter", o); Tell(o, "OnTriggerEnter", a); }
							Tell(a, "OnTriggerStay", o); Tell(o, "OnTriggerStay", a);
						}
						else if (entered)
						{
							Tell(a, "OnCollisionEnter", Hit(o));
							Tell(o, "OnCollisionEnter", Hit(a));
						}
					}
			// Only OnTriggerEnter2D is sent for 2D pairs, and two solid 2D colliders send nothing,
			// unlike Unity, which also sends OnTriggerStay2D, OnTriggerExit2D and the
			// OnCollision*2D messages.
			foreach (Collider2D a in colliders2D.Where(c => c.attachedRigidbody != null).ToList())
				foreach (Collider2D o in colliders2D)
					if (o != a && !(o.attachedRigidbody != null && now.Contains((o, a))) && o.attachedRigidbody != a.attachedRigidbody
						&& Live(a) && Live(o) && a.enabled && o.enabled && (a.isTrigger || o.isTrigger) && Overlap(a.Center, a.Size, o.Center, o.Size))
					{
						now.Add((a, o));
						if (!touching.Contains((a, o)) && !touching.Contains((o, a)))
						{
							Tell(a, "OnTriggerEnter2D", o);
							Tell(o, "OnTriggerEnter2D", a);
						}
					}
			touching = now;
		}

		static Collision Hit(Collider other)
		{
			return new Collision { contacts = new[] { new ContactPoint { otherCollider = other } } };
		}

		/// <summary>Messages go to the collider's object and to its body's object when that is another.</summary>
		static void Tell(Component c, string message, object argument)
		{
			if (!Live(c)) return;
			Engine.Send(c.gameObject, message, argument);
			Component body = c is Collider ? (Component)((Collider)c).attachedRigidbody : ((Collider2D)c).attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject && Live(body)) Engine.Send(body.gameObject, message, argument);
		}

		internal static bool Overlap(Vector3 a, Vector3 sa, Vector3 b, Vector3 sb)
		{
			return Mathf.Abs(a.x - b.x) * 2 <= sa.x + sb.x && Mathf.Abs(a.y - b.y) * 2 <= sa.y + sb.y
				&& (sa.z == 0 || sb.z == 0 || Mathf.Abs(a.z - b.z) * 2 <= sa.z + sb.z);
		}
		static bool Overlap(Vector2 a, Vector2 sa, Vector2 b, Vector2 sb)
		{
			return Mathf.Abs(a.x - b.x) * 2 <= sa.x + sb.x && Mathf.Abs(a.y - b.y) * 2 <= sa.y + sb.y;
		}

		/// <summary>The nearest enabled box the ray enters.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()))
			{
				if (!c.enabled) continue;
				Vector3 min = c.Center - c.Size * 0.5f, max = c.Center + c.Size * 0.5f;
				float near = float.MinValue, far = float.MaxValue;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
					float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
					float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
					if (d == 0) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (miss || near > far || far < 0) continue;
				// A box that contains the ray origin is hit at distance 0 here, unlike Unity,
				// whose Raycast does not detect colliders that contain its origin.
				float dist = Mathf.Max(near, 0);
				if (dist < best)
				{
					best = dist;
					hit = new RaycastHit { collider = c };
				}
			}
			return hit.collider != null;
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);

		/// <summary>The first enabled 2D box on a layer of the mask that the circle touches.</summary>
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			foreach (GameObject go in Engine.AllObjects())
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (Collider2D c in go.components.OfType<Collider2D>())
					{
						if (!c.enabled) continue;
						Vector2 half = c.Size * 0.5f;
						float dx = Mathf.Max(Mathf.Abs(point.x - c.Center.x) - half.x, 0);
						float dy = Mathf.Max(Mathf.Abs(point.y - c.Center.y) - half.y, 0);
						if (dx * dx + dy * dy <= radius * radius) return c;
					}
			return null;
		}
	}
}
