// Stand-in for the Unity engine: the object model (objects, game objects, components, behaviours,
// transforms) with Unity's null rules: a destroyed object equals null and is false as a bool.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o is null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Returns the name alone, where Unity's Object.ToString adds the type in brackets after
		/// it.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>Destroys the object at the end of the frame, or t seconds of game time later.</summary>
		public static void Destroy(Object obj, float t) { if (obj) Engine.QueueDestroy(obj, t); }
		public static void Destroy(Object obj) { Destroy(obj, 0); }

		/// <summary>Keeps the object's whole hierarchy when a level loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// For a child object this marks the root of its hierarchy, where Unity accepts only
			// root objects and warns for any other.
			if (go) go.transform.root.gameObject.kept = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		/// <summary>Components of the type on active game objects.</summary>
		public static Object[] FindObjectsOfType(Type type) { return Engine.Live().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public enum Space { World, Self }

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool active = true, kept;
		internal readonly List<Component> components = new List<Component>();

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Engine.Attach(this, new Transform());
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Engine.AwakeAll();
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>
		/// Collects from inactive children as well, where Unity's overload without includeInactive
		/// skips inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return components.OfType<T>().Where(c => !c.destroyed).Concat(transform.children.ToArray().SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			Engine.AwakeAll();
			return c;
		}

		/// <summary>The first active game object with the name.</summary>
		public static GameObject Find(string name) { return Engine.Active().FirstOrDefault(g => g.name == name); }
		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from the next method,
		/// unlike Unity, which throws in both.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.Active().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Active().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public virtual bool enabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
	}

	public class Transform : Component
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentTransform ? parentTransform : null; }
			set
			{
				// World position and rotation are kept across the change but world scale is not,
				// where Unity's parent setter also keeps world scale by changing localScale.
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public Transform root { get { return parent == null ? this : parent.root; } }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parent == null ? localPos : parent.TransformPoint(localPos); }
			set { localPos = parent == null ? value : parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parent == null ? localRot : parent.rotation * localRot; }
			set { localRot = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(q.x / s.x, q.y / s.y, q.z / s.z);
		}

		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRot = localRot * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 worldPosition) { if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }
	}
}
