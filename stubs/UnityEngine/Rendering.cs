// Stand-in for the Unity engine: the drawing components. Nothing is drawn; each holds the state the
// scripts set on it (cameras, renderers and materials, lights, particles, animators, gradients).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float depth, fieldOfView = 60, farClipPlane = 1000;
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;
		public void ResetWorldToCameraMatrix() { }
		public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }
	}

	public static class GL
	{
		public static bool invertCulling;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(0, 0); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		[System.NonSerialized] bool instanced;

		/// <summary>As in Unity, reading the materials gives this renderer its own copies, made once.</summary>
		public Material[] materials
		{
			get
			{
				if (!instanced) sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material { name = m.name + " (Instance)", color = m.color }).ToArray();
				instanced = true;
				return (Material[])sharedMaterials.Clone();
			}
			set { sharedMaterials = (Material[])value.Clone(); instanced = true; }
		}
		public Material material
		{
			get { return materials.FirstOrDefault(); }
			set { materials = sharedMaterials.Length == 0 ? new[] { value } : new[] { value }.Concat(sharedMaterials.Skip(1)).ToArray(); }
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1;
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float emissionRate = 10;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0; }
		/// <summary>A trigger stays set until the host's animation would consume it; here it is only kept.</summary>
		public void SetTrigger(string name) { parameters[name] = true; }
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };

		/// <summary>The colour at time t, blended between the keys on either side.</summary>
		public Color Evaluate(float t)
		{
			GradientColorKey[] keys = colorKeys.OrderBy(k => k.time).ToArray();
			if (t <= keys[0].time) return keys[0].color;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time) return Color.Lerp(keys[i - 1].color, keys[i].color, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].color;
		}
	}
}
