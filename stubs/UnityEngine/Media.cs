// Stand-in for the Unity engine's cameras, animation, sound, particles, renderers, materials,
// textures and curves. Nothing is drawn or heard: each keeps the state the game's scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float depth;
		public float fieldOfView = 60f;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>How many times Render was called.</summary>
		public int renderCount;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Component c in EngineHost.all)
				{
					if (c is Camera cam && cam.enabledState && cam.tag == "MainCamera") return cam;
				}
				return null;
			}
		}

		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		public void Render() { renderCount++; }
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		public float time;
		public bool enabled;
	}

	/// <summary>Named animation states; playing one marks it enabled.</summary>
	public class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			states.Add(new AnimationState { name = newName });
		}

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play()
		{
			if (states.Count == 0) return false;
			return Play(states[0].name);
		}

		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState other in states) other.enabled = false;
			s.enabled = true;
			return true;
		}

		public void Stop() { foreach (AnimationState s in states) s.enabled = false; }

		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		public bool isPlaying;

		/// <summary>How many times Play was called.</summary>
		public int playCount;

		public void Play() { isPlaying = true; playCount++; }

		public void Stop() { isPlaying = false; }
	}

	public enum ParticleSystemSimulationSpace { Local, World, Custom }

	public class ParticleSystem : Component
	{
		public ParticleSystemSimulationSpace simulationSpace;
		public bool isPlaying;
		public bool isPaused;
		public int particleCount;

		public void Play() { isPlaying = true; isPaused = false; }
		public void Pause() { isPlaying = false; isPaused = true; }
		public void Stop() { isPlaying = false; isPaused = false; }
		public void Clear() { particleCount = 0; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		/// <summary>The renderer that made this copy through its material property.</summary>
		internal Renderer owner;

		public Material(string name) { this.name = name; }

		internal Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material("Default");

		/// <summary>This renderer's own copy of the shared material, made on first use, so changing
		/// it changes no other renderer (copies made by Instantiate included).</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial.owner != this) sharedMaterial = new Material(sharedMaterial) { owner = this };
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value, float inTangent = 0f, float outTangent = 0f)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	/// <summary>A curve through keys with Hermite tangents; it holds its end values outside them.</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float slope = (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0, slope), new Keyframe(t1, v1, slope, 0));
		}

		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1)
		{
			return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		}

		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 0; i < keys.Length - 1; i++)
			{
				Keyframe a = keys[i], b = keys[i + 1];
				if (t > b.time) continue;
				float dt = b.time - a.time;
				float s = (t - a.time) / dt;
				float s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
					+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
