// Stand-in for the Unity engine (UnityEngine): built-in components (Animator, AudioSource, Camera, Renderer),
// Material/Shader, LayerMask and the script attributes. They keep what they are given; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		// Stand-in for the controller's clips: "Trigger>Message" sends Message clipLength seconds after Trigger.
		public string[] clipEvents = new string[0];
		public float clipLength = 0.5f;

		public static int StringToHash(string name)
		{
			int hash = 0;
			foreach (char ch in name)
			{
				hash = hash * 31 + ch;
			}
			names[hash] = name;
			return hash;
		}

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		public void SetTrigger(int id)
		{
			foreach (string e in clipEvents)
			{
				string[] parts = e.Split('>');
				if (parts[0] == names[id])
				{
					EngineHost.Schedule(this, clipLength, () => gameObject.SendMessage(parts[1], SendMessageOptions.DontRequireReceiver));
				}
			}
		}
	}

	public class AudioSource : Behaviour
	{
		private double startedAt = -1;

		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;

		// Playing from Play until the clip's length has passed in game time (or Stop), or for ever when looping.
		public bool isPlaying
		{
			get { return startedAt >= 0 && clip != null && (loop || Time.now - startedAt < clip.length); }
		}

		public float time
		{
			set { startedAt = Time.now - value; }
		}

		public void Play() { startedAt = Time.now; }

		public void Stop() { startedAt = -1; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float[] layerCullDistances = new float[32];
	}

	public class Renderer : Component
	{
		private Material[] shared = new Material[0];
		[NonSerialized] private bool ownMaterials;

		// The first read gives this renderer its own copies of the shared materials, as in Unity.
		public Material[] materials
		{
			get
			{
				if (!ownMaterials)
				{
					shared = Array.ConvertAll(shared, m => m == null ? null : new Material(m));
					ownMaterials = true;
				}
				return (Material[])shared.Clone();
			}
		}

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new Material[] { value }; ownMaterials = false; }
		}
	}

	public class MeshRenderer : Renderer {}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
			{
				id = ids.Count + 1;
				ids[name] = id;
			}
			return id;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<int, object> properties = new Dictionary<int, object>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<int, object>(source.properties);
		}

		public void SetFloat(int nameID, float value) { properties[nameID] = value; }
		public float GetFloat(string name) { object v; return properties.TryGetValue(Shader.PropertyToID(name), out v) ? (float)v : 0f; }
	}

	// Unity's built-in layers; the game's own layers are not set up here, so they give -1 as in Unity.
	public struct LayerMask
	{
		private static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) {}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) {}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) {}
	}
}
