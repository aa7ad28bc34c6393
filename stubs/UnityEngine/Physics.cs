// Stand-in for the Unity engine (UnityEngine): plain physics; rigidbodies, box and wheel colliders, raycasts, triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112 }

	public enum ForceMode { Force = 0, Acceleration = 5 }

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { LayerMask m; m.value = v; return m; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public struct WheelHit
	{
		public Collider collider { get; internal set; }
		public float force { get; internal set; }
	}

	public sealed class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public Vector3 velocity, angularVelocity;
		public RigidbodyConstraints constraints;
		internal Vector3 accel;
		internal float drop;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			accel += mode == ForceMode.Acceleration ? force : force / mass;
		}
	}

	public class Collider : Component
	{
		static int counter;
		internal readonly int id = ++counter;
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 c = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 w = transform.TransformPoint(c);
					min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
					max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// Distance along a normalized world ray to the oriented box, or -1 (a ray starting inside misses).
		internal float Cast(Vector3 origin, Vector3 dir)
		{
			Vector3 o = transform.InverseTransformPoint(origin);
			Vector3 d = transform.InverseTransformPoint(origin + dir) - o;
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
			for (int a = 0; a < 3; a++)
			{
				if (Math.Abs(ds[a]) < 1e-9f)
				{
					if (os[a] < los[a] || os[a] > his[a]) return -1;
					continue;
				}
				float t1 = (los[a] - os[a]) / ds[a], t2 = (his[a] - os[a]) / ds[a];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			return tMin <= tMax && tMin >= 0 ? tMin : -1;
		}
	}

	public sealed class WheelCollider : Collider
	{
		public float radius = 0.5f;
		internal bool grounded;
		internal WheelHit hit;

		public bool isGrounded { get { return grounded; } }
		public bool GetGroundHit(out WheelHit hit) { hit = this.hit; return grounded; }
		public override Bounds bounds { get { return new Bounds(transform.position, Vector3.one * (2f * radius)); } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const int DefaultRaycastLayers = ~(1 << 2);
		const float ContactOffset = 0.01f; // a wheel this close above the ground still touches it

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, out hitInfo, distance, layerMask, null, true);
		}

		// Raycasts hit trigger colliders too, as Unity's do by default; a wheel stands on solid colliders only.
		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask, Rigidbody ignore, bool triggers)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = distance;
			bool found = false;
			foreach (Component c in Engine.physical)
			{
				BoxCollider box = c as BoxCollider;
				if (box == null || !box.Live || (box.isTrigger && !triggers) || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
				if (ignore != null && box.attachedRigidbody == ignore) continue;
				float t = box.Cast(origin, dir);
				if (t < 0 || t > best) continue;
				best = t;
				found = true;
				hitInfo.collider = box;
				hitInfo.distance = t;
			}
			return found;
		}

		static readonly Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

		// One fixed step: integrate bodies, let wheels stand on the ground, then trigger messages.
		internal static void Step(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Component c in Engine.physical)
			{
				Rigidbody rb = c as Rigidbody;
				if (rb != null && !rb.destroyed && rb.gameObject.activeInHierarchy) bodies.Add(rb);
			}
			// Unlike Unity, bodies are only integrated here. They never collide with one another
			// or with solid colliders, and no angular drag is applied, where Unity's default is
			// 0.05. Only wheels keep a body from falling.
			foreach (Rigidbody rb in bodies)
			{
				int k = (int)rb.constraints;
				Vector3 before = rb.position;
				Vector3 v = rb.velocity + ((rb.useGravity ? gravity : Vector3.zero) + rb.accel) * dt;
				rb.velocity = new Vector3((k & 2) != 0 ? 0 : v.x, (k & 4) != 0 ? 0 : v.y, (k & 8) != 0 ? 0 : v.z);
				if (rb.velocity != Vector3.zero) rb.position = before + rb.velocity * dt;
				Vector3 w = rb.angularVelocity;
				w = new Vector3((k & 16) != 0 ? 0 : w.x, (k & 32) != 0 ? 0 : w.y, (k & 64) != 0 ? 0 : w.z);
				rb.angularVelocity = w;
				if (w.magnitude > 0)
					rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * rb.transform.rotation;
				rb.accel = Vector3.zero;
				rb.drop = Math.Max(0f, before.y - rb.position.y);
			}
			Wheels(dt);
			Triggers();
		}

		static void Wheels(float dt)
		{
			Dictionary<Rigidbody, List<WheelCollider>> grounded = new Dictionary<Rigidbody, List<WheelCollider>>();
			Dictionary<Rigidbody, float> push = new Dictionary<Rigidbody, float>();
			foreach (Component c in Engine.physical.ToArray())
			{
				WheelCollider wheel = c as WheelCollider;
				if (wheel == null) continue;
				wheel.grounded = false;
				wheel.hit = new WheelHit();
				if (!wheel.Live) continue;
				Rigidbody rb = wheel.attachedRigidbody;
				// Cast from above the wheel (by the step's fall) so a fast fall can't pass through the ground.
				float lift = wheel.radius + (rb != null ? rb.drop : 0f);
				Vector3 origin = wheel.transform.position + Vector3.up * lift;
				RaycastHit h;
				if (!Cast(origin, -Vector3.up, out h, lift + wheel.radius + ContactOffset, ~0, rb, false)) continue;
				float d = h.distance - lift;
				wheel.grounded = true;
				wheel.hit = new WheelHit { collider = h.collider };
				if (rb == null) continue;
				if (!grounded.ContainsKey(rb)) { grounded[rb] = new List<WheelCollider>(); push[rb] = 0f; }
				grounded[rb].Add(wheel);
				push[rb] = Math.Max(push[rb], wheel.radius - d);
			}
			// Unlike Unity's WheelCollider, there is no suspension spring, damping or tyre
			// friction. The body is lifted just enough to rest on its deepest wheel, and any
			// downward speed is zeroed. The reported force is the body's weight plus the cancelled
			// speed, split evenly over its grounded wheels.
			foreach (KeyValuePair<Rigidbody, List<WheelCollider>> kv in grounded)
			{
				Rigidbody rb = kv.Key;
				float down = 0f;
				if (((int)rb.constraints & 4) == 0)
				{
					if (push[rb] > 0) rb.position = rb.position + Vector3.up * push[rb];
					if (rb.velocity.y < 0) { down = -rb.velocity.y; rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z); }
				}
				float force = rb.mass * (Math.Abs(gravity.y) + down / dt) / kv.Value.Count;
				foreach (WheelCollider wheel in kv.Value) wheel.hit = new WheelHit { collider = wheel.hit.collider, force = force };
			}
		}

		static void Triggers()
		{
			List<BoxCollider> boxes = new List<BoxCollider>();
			List<Bounds> bounds = new List<Bounds>();
			List<Rigidbody> owners = new List<Rigidbody>();
			foreach (Component c in Engine.physical)
			{
				BoxCollider box = c as BoxCollider;
				if (box == null || !box.Live) continue;
				boxes.Add(box);
				bounds.Add(box.bounds);
				owners.Add(box.attachedRigidbody);
			}
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			// Overlap is tested on world-axis bounding boxes rather than on the oriented boxes
			// Unity uses. A rotated trigger can therefore report contact here where Unity would
			// not.
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					if (!boxes[i].isTrigger && !boxes[j].isTrigger) continue;
					if (owners[i] == owners[j] || !bounds[i].Intersects(bounds[j])) continue;
					BoxCollider a = boxes[i], b = boxes[j];
					if (a.id > b.id) { a = boxes[j]; b = boxes[i]; }
					now[((long)a.id << 32) | (uint)b.id] = new Collider[] { a, b };
				}
			List<KeyValuePair<string, Collider[]>> events = new List<KeyValuePair<string, Collider[]>>();
			foreach (KeyValuePair<long, Collider[]> kv in now)
				events.Add(new KeyValuePair<string, Collider[]>(touching.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter", kv.Value));
			foreach (KeyValuePair<long, Collider[]> kv in touching)
				if (!now.ContainsKey(kv.Key) && kv.Value[0].Live && kv.Value[1].Live)
					events.Add(new KeyValuePair<string, Collider[]>("OnTriggerExit", kv.Value));
			touching.Clear();
			foreach (KeyValuePair<long, Collider[]> kv in now) touching[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Collider[]> e in events)
			{
				Collider a = e.Value[0], b = e.Value[1];
				if (a.destroyed || b.destroyed) continue;
				Engine.SendAll(a.gameObject, e.Key, b);
				Engine.SendAll(b.gameObject, e.Key, a);
			}
		}
	}
}
