// Stand-in for the Unity engine: physics, plain. Bodies, box colliders, wheel colliders and rays.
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
		public PhysicMaterial material;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public struct JointSpring
	{
		public float spring, damper, targetPosition;
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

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

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody b in Engine.All<Rigidbody>().Where(b => !b.isKinematic).ToArray())
			{
				if (b.useGravity) b.velocity += gravity * dt;
				b.transform.position += b.velocity * dt;
			}
		}
	}
}
