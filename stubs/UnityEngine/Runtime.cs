// Stand-in for the Unity engine's runtime services: Time, Input (fed by the start), Debug,
// PlayerPrefs (in memory), Application, Screen and scene management, written from what the
// game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		static int frames;
		static float scaled, unscaled, scale = 1f;

		public static float deltaTime { get { return EngineHost.FrameTime * scale; } }
		public static float unscaledDeltaTime { get { return EngineHost.FrameTime; } }
		public static float time { get { return scaled; } }
		public static float unscaledTime { get { return unscaled; } }
		public static float realtimeSinceStartup { get { return unscaled; } }
		public static int frameCount { get { return frames; } }
		public static float timeScale { get { return scale; } set { scale = value; } }

		internal static void Advance()
		{
			frames++;
			scaled += deltaTime;
			unscaled += EngineHost.FrameTime;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>Device input; the host feeds it with PressKey, acceleration and SetTouch.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();
		static bool touchMoved;

		/// <summary>The device tilt; a setting the host feeds.</summary>
		public static Vector3 acceleration;

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touches.Count) throw new ArgumentException("Index out of bounds.");
			return touches[index];
		}

		/// <summary>The key counts as pressed down during the next frame.</summary>
		public static void PressKey(KeyCode key) { down.Add(key); }

		/// <summary>One finger on the screen, moving by dx during the next frame, then held still.</summary>
		public static void SetTouch(float dx)
		{
			touches.Clear();
			touches.Add(new Touch { deltaPosition = new Vector2(dx, 0), phase = TouchPhase.Moved });
			touchMoved = true;
		}

		internal static void EndFrame()
		{
			down.Clear();
			if (touchMoved)
			{
				touchMoved = false;
				return;
			}
			for (int i = 0; i < touches.Count; i++)
			{
				touches[i] = new Touch { deltaPosition = Vector2.zero, phase = TouchPhase.Stationary };
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>Saved settings, kept in memory for the life of the process.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); }
		public static void DeleteAll() { prefs.Clear(); }
		public static void Save() { }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>A setting: a test turns the connection off.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static int loadedLevel { get { return EngineHost.activeScene; } }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.quitRequested = true;
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
	}

	public static class SceneManager
	{
		/// <summary>The scene is built at the end of the current frame.</summary>
		public static void LoadScene(int sceneBuildIndex) { EngineHost.RequestScene(sceneBuildIndex); }

		public static Scene GetActiveScene() { return new Scene { buildIndex = EngineHost.activeScene }; }
	}
}
