// Stand-in for the Unity engine: physics, plain but enough for a race to run. Each fixed step:
// gravity; a body rests on the static non-trigger box under it (on its wheels where it has them);
// grounded wheels drive, report rpm, bleed sideways speed by their stiffness and turn the body;
// velocities move bodies; then trigger and collision messages go to both objects of each pair of
// overlapping boxes. There are no walls and no solver beyond that: bodies pass through each other.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class PhysicMaterial : Object
	{
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1;
		public bool isKinematic, useGravity = true;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange) velocity += force;
			else if (mode == ForceMode.Impulse) velocity += force / mass;
			else velocity += (mode == ForceMode.Force ? force / mass : force) * Time.fixedDeltaTime;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		PhysicMaterial physicMaterial;

		/// <summary>As in Unity, never null: a collider with none set has the default material.</summary>
		public PhysicMaterial material
		{
			get { return physicMaterial ?? (physicMaterial = new PhysicMaterial("Default")); }
			set { physicMaterial = value; }
		}

		/// <summary>The body on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null) return t.GetComponent<Rigidbody>();
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal Vector3 HalfSize { get { Vector3 s = Vector3.Scale(transform.lossyScale, size) / 2; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }

		/// <summary>Half extents of the world-aligned box around it.</summary>
		internal Vector3 Extents
		{
			get
			{
				Quaternion r = transform.rotation;
				Vector3 h = HalfSize, a = r * new Vector3(h.x, 0, 0), b = r * new Vector3(0, h.y, 0), c = r * new Vector3(0, 0, h.z);
				return new Vector3(Mathf.Abs(a.x) + Mathf.Abs(b.x) + Mathf.Abs(c.x), Mathf.Abs(a.y) + Mathf.Abs(b.y) + Mathf.Abs(c.y), Mathf.Abs(a.z) + Mathf.Abs(b.z) + Mathf.Abs(c.z));
			}
		}
	}

	public struct JointSpring
	{
		public float spring;
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	/// <summary>A wheel rolls along its transform's forward turned by steerAngle about its up.</summary>
	public class WheelCollider : Collider
	{
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 20, motorTorque, steerAngle;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1 };
		[System.NonSerialized] internal float rpmNow;
		[System.NonSerialized] internal bool grounded;
		[System.NonSerialized] internal Vector3 contact;

		public float rpm { get { return rpmNow; } }
		public bool isGrounded { get { return grounded; } }

		internal Vector3 RollDirection
		{
			get { Vector3 d = Quaternion.AngleAxis(steerAngle, transform.up) * transform.forward; return new Vector3(d.x, 0, d.z).normalized; }
		}

		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = grounded ? contact + transform.up * radius : transform.position - transform.up * suspensionDistance;
			quat = transform.rotation;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		/// <summary>How fast a wheel of stiffness 1 takes out sideways speed, per second.</summary>
		const float SidewaysGrip = 12;
		static HashSet<KeyValuePair<BoxCollider, BoxCollider>> touching = new HashSet<KeyValuePair<BoxCollider, BoxCollider>>();

		/// <summary>A box as placed in the world when the physics scene was last read.</summary>
		class Placed
		{
			public BoxCollider box;
			public Rigidbody body;
			public Vector3 center, half, extents;
			public Quaternion inverse;
			public Vector3[] axes;
		}

		/// <summary>Whether two placed boxes overlap, by the separating axis test.</summary>
		static bool Overlap(Placed a, Placed b)
		{
			Vector3 d = b.center - a.center;
			if (Mathf.Abs(d.x) >= a.extents.x + b.extents.x || Mathf.Abs(d.y) >= a.extents.y + b.extents.y || Mathf.Abs(d.z) >= a.extents.z + b.extents.z) return false;
			var tests = new List<Vector3>(a.axes.Concat(b.axes));
			foreach (Vector3 x in a.axes)
				foreach (Vector3 y in b.axes)
					if (Vector3.Cross(x, y).sqrMagnitude > 1e-6f) tests.Add(Vector3.Cross(x, y).normalized);
			foreach (Vector3 l in tests)
			{
				float ra = a.half.x * Mathf.Abs(Vector3.Dot(a.axes[0], l)) + a.half.y * Mathf.Abs(Vector3.Dot(a.axes[1], l)) + a.half.z * Mathf.Abs(Vector3.Dot(a.axes[2], l));
				float rb = b.half.x * Mathf.Abs(Vector3.Dot(b.axes[0], l)) + b.half.y * Mathf.Abs(Vector3.Dot(b.axes[1], l)) + b.half.z * Mathf.Abs(Vector3.Dot(b.axes[2], l));
				if (Mathf.Abs(Vector3.Dot(d, l)) >= ra + rb) return false;
			}
			return true;
		}

		static Placed[] scene;
		static int sceneFrame = -1;
		static float sceneFixedTime = -1;

		/// <summary>The enabled boxes on active objects, read once a frame and at each fixed step, as the engine syncs its physics scene.</summary>
		static Placed[] Boxes()
		{
			if (sceneFrame != Time.frameCount || sceneFixedTime != Time.fixedTime) Read();
			return scene;
		}

		static void Read()
		{
			scene = Engine.All<BoxCollider>().Where(b => b.enabled).Select(b => new Placed { box = b, body = b.attachedRigidbody, center = b.WorldCenter, half = b.HalfSize, extents = b.Extents, inverse = Quaternion.Inverse(b.transform.rotation),
				axes = new[] { b.transform.right, b.transform.up, b.transform.forward } }).ToArray();
			sceneFrame = Time.frameCount;
			sceneFixedTime = Time.fixedTime;
		}

		/// <summary>The nearest non-trigger box the ray hits within maxDistance; a box the ray starts inside is not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray, maxDistance, Boxes(), out hitInfo); }

		static bool Cast(Ray ray, float maxDistance, Placed[] boxes, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach (Placed p in boxes)
			{
				if (p.box.isTrigger || !p.box) continue;
				Vector3 o = p.inverse * (ray.origin - p.center), d = p.inverse * ray.direction, h = p.half;
				if (Mathf.Abs(o.x) <= h.x && Mathf.Abs(o.y) <= h.y && Mathf.Abs(o.z) <= h.z) continue;
				float near = 0, far = maxDistance;
				bool miss = false;
				for (int k = 0; k < 3 && !miss; k++)
				{
					float ok = k == 0 ? o.x : k == 1 ? o.y : o.z, dk = k == 0 ? d.x : k == 1 ? d.y : d.z, hk = k == 0 ? h.x : k == 1 ? h.y : h.z;
					if (Mathf.Abs(dk) < 1e-6f) { miss = Mathf.Abs(ok) > hk; continue; }
					float t1 = (-hk - ok) / dk, t2 = (hk - ok) / dk;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
					miss = near > far;
				}
				if (!miss && near < hitInfo.distance) hitInfo = new RaycastHit { collider = p.box, distance = near, point = ray.origin + ray.direction * near };
			}
			return hitInfo.collider != null;
		}

		internal static void Step(float dt)
		{
			Read();
			Placed[] ground = scene.Where(p => !p.box.isTrigger && p.body == null).ToArray();
			foreach (Rigidbody body in Engine.All<Rigidbody>().Where(b => !b.isKinematic).ToArray())
			{
				if (body.useGravity) body.velocity += gravity * dt;
				WheelCollider[] wheels = body.gameObject.GetComponentsInChildren<WheelCollider>().Where(w => w.enabled && w.attachedRigidbody == body).ToArray();
				if (wheels.Length > 0) Roll(body, wheels, ground, dt);
				else Rest(body, ground);
				body.transform.position += body.velocity * dt;
				if (body.angularVelocity.sqrMagnitude > 1e-8f)
					body.transform.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * dt * Mathf.Rad2Deg, body.angularVelocity) * body.transform.rotation;
			}
			Pair();
		}

		static void Roll(Rigidbody body, WheelCollider[] wheels, Placed[] ground, float dt)
		{
			float lift = float.NegativeInfinity;
			foreach (WheelCollider w in wheels)
			{
				w.grounded = Cast(new Ray(w.transform.position, -w.transform.up), w.radius + w.suspensionDistance, ground, out RaycastHit hit);
				w.contact = hit.point;
				if (w.grounded) lift = Mathf.Max(lift, w.radius + w.suspensionDistance / 2 - hit.distance);
				w.rpmNow = Vector3.Dot(body.velocity, w.RollDirection) / (2 * Mathf.PI * w.radius) * 60;
			}
			WheelCollider[] down = wheels.Where(w => w.grounded).ToArray();
			if (down.Length == 0) return;
			// Resting on the wheels: held up at the suspension's middle, upright, no falling speed.
			if (lift > 0)
			{
				body.transform.position += Vector3.up * lift;
				if (body.velocity.y < 0) body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
			}
			body.transform.rotation = Quaternion.Euler(0, body.transform.eulerAngles.y, 0);
			// Yaw rate that best keeps every grounded wheel rolling without sliding sideways, at the
			// body's speed along the wheels' mean rolling direction (sideways sliding turns nothing).
			Vector3 along = Vector3.zero;
			foreach (WheelCollider w in wheels) along += w.RollDirection * Mathf.Sign(Vector3.Dot(w.RollDirection, wheels[0].RollDirection));
			Vector3 rolling = along.normalized * Vector3.Dot(body.velocity, along.normalized);
			float ab = 0, bb = 0;
			foreach (WheelCollider w in down)
			{
				Vector3 side = Vector3.Cross(Vector3.up, w.RollDirection), r = w.transform.position - body.transform.position;
				float a = Vector3.Dot(rolling, side), b = Vector3.Dot(Vector3.Cross(Vector3.up, new Vector3(r.x, 0, r.z)), side);
				ab += a * b;
				bb += b * b;
			}
			float yaw = bb > 1e-6f ? -ab / bb : 0;
			body.angularVelocity = new Vector3(0, yaw, 0);
			body.velocity = Quaternion.AngleAxis(yaw * dt * Mathf.Rad2Deg, Vector3.up) * body.velocity;
			foreach (WheelCollider w in down)
			{
				Vector3 roll = w.RollDirection, side = Vector3.Cross(Vector3.up, roll);
				body.velocity += roll * (w.motorTorque / w.radius / body.mass * dt);
				body.velocity -= side * (Vector3.Dot(body.velocity, side) * Mathf.Min(1, w.sidewaysFriction.stiffness * SidewaysGrip * dt) / down.Length);
			}
		}

		/// <summary>A body without wheels lands on the top of a static box under it.</summary>
		static void Rest(Rigidbody body, Placed[] ground)
		{
			BoxCollider own = body.GetComponent<BoxCollider>();
			if (own == null || !own.enabled || own.isTrigger || body.velocity.y > 0) return;
			Vector3 c = own.WorldCenter, e = own.Extents;
			foreach (Placed g in ground)
			{
				Vector3 gc = g.center, ge = g.extents;
				float top = gc.y + ge.y;
				if (Mathf.Abs(c.x - gc.x) < e.x + ge.x && Mathf.Abs(c.z - gc.z) < e.z + ge.z && c.y - e.y < top && c.y > top - ge.y)
				{
					body.transform.position += Vector3.up * (top - (c.y - e.y));
					body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
				}
			}
		}

		/// <summary>Trigger enter, stay and exit, and collision enter, for boxes that overlap, as Unity pairs them.</summary>
		static void Pair()
		{
			Read();
			var now = new HashSet<KeyValuePair<BoxCollider, BoxCollider>>();
			for (int i = 0; i < scene.Length; i++)
				for (int j = i + 1; j < scene.Length; j++)
				{
					BoxCollider a = scene[i].box, b = scene[j].box;
					Rigidbody ra = scene[i].body, rb = scene[j].body;
					bool trigger = a.isTrigger || b.isTrigger;
					if (ra == rb || !trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					if (!Overlap(scene[i], scene[j])) continue;
					var key = new KeyValuePair<BoxCollider, BoxCollider>(a, b);
					now.Add(key);
					bool was = touching.Contains(key);
					if (trigger)
					{
						Send(a, was ? "OnTriggerStay" : "OnTriggerEnter", b);
						Send(b, was ? "OnTriggerStay" : "OnTriggerEnter", a);
					}
					else if (!was)
					{
						Vector3 point = (scene[i].center + scene[j].center) / 2;
						Vector3 va = ra == null ? Vector3.zero : ra.velocity, vb = rb == null ? Vector3.zero : rb.velocity;
						Send(a, "OnCollisionEnter", new Collision { collider = b, rigidbody = rb, relativeVelocity = va - vb, contacts = new[] { new ContactPoint { point = point } } });
						Send(b, "OnCollisionEnter", new Collision { collider = a, rigidbody = ra, relativeVelocity = vb - va, contacts = new[] { new ContactPoint { point = point } } });
					}
				}
			foreach (var gone in touching.Where(k => !now.Contains(k) && (k.Key.isTrigger || k.Value.isTrigger)).ToArray())
			{
				if (gone.Key) Send(gone.Key, "OnTriggerExit", gone.Value);
				if (gone.Value) Send(gone.Value, "OnTriggerExit", gone.Key);
			}
			touching = now;
		}

		/// <summary>To every script on the collider's object, and on its body's object when that is another.</summary>
		static void Send(Collider to, string message, object other)
		{
			if (!to) return;
			var targets = new List<GameObject> { to.gameObject };
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject) targets.Add(body.gameObject);
			foreach (GameObject g in targets)
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToArray()) Engine.Send(m, message, other);
		}
	}
}
