// Stand-in for the Unity engine's player loop: scene loading through builders that the start
// registers, lifecycle calls found by reflection, coroutines, physics steps and a fixed frame step
// of 1/60 s. Exceptions thrown by scripts are logged and the loop goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Coroutine derives from YieldInstruction, but this one does not, so code that tests a
	/// yielded value for YieldInstruction will miss it here.
	/// </summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal int resumeFrame;
		internal float resumeTime;
		internal bool done;

		internal bool Has(IEnumerator routine) { return stack.Contains(routine); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;

		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<Component> all = new List<Component>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly List<KeyValuePair<float, Action>> timed = new List<KeyValuePair<float, Action>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int sceneToLoad = -1;
		static bool loading;
		internal static int activeScene = -1;

		/// <summary>Set by Application.Quit; the host loop stops.</summary>
		public static bool quitRequested;

		/// <summary>Every exception a script threw, as logged.</summary>
		public static readonly List<string> errors = new List<string>();

		/// <summary>The scene's top objects, inactive ones too.</summary>
		public static Transform[] Roots() { return roots.ToArray(); }

		/// <summary>Registers the code that builds a scene, as the scene file would.</summary>
		public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

		/// <summary>Loads scene 0 at once, as the player does at launch.</summary>
		public static void Boot()
		{
			sceneToLoad = 0;
			LoadPendingScene();
		}

		/// <summary>Takes an object out of the scene: it is an asset that Instantiate copies.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			roots.Remove(go.transform);
			go.isPrefab = true;
			foreach (Component c in go.GetComponentsInChildren<Component>(true)) all.Remove(c);
			return go;
		}

		/// <summary>Runs an action after the given real (unscaled) seconds.</summary>
		public static void After(float seconds, Action action)
		{
			timed.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + seconds, action));
		}

		public static void Wait(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / FrameTime - 0.001f);
			for (int i = 0; i < frames && !quitRequested; i++) Frame();
		}

		/// <summary>Runs one frame. Input, such as a tapped button, is handled with the frame's
		/// updates, so what it destroys goes at the frame's end.</summary>
		public static void Frame(Action input = null)
		{
			Time.Advance();
			foreach (KeyValuePair<float, Action> t in timed.ToArray())
			{
				if (t.Key <= Time.realtimeSinceStartup)
				{
					timed.Remove(t);
					Guard(t.Value);
				}
			}
			foreach (Component c in all.ToArray())
			{
				if (c is MonoBehaviour mb && mb.enabledState && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					object result = Invoke(mb, "Start", null);
					if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
				}
			}
			// Physics is stepped once per frame by that frame's delta, whereas Unity simulates at
			// a fixed timestep, zero or more times per frame.
			Physics.Step(Time.deltaTime);
			if (input != null) Guard(input);
			CallAll("Update");
			RunCoroutines();
			CallAll("LateUpdate");
			Input.EndFrame();
			DestroyPending();
			if (sceneToLoad >= 0) LoadPendingScene();
		}

		static void CallAll(string method)
		{
			foreach (Component c in all.ToArray())
			{
				if (c is MonoBehaviour mb && mb.enabledState && mb.started && !mb.destroyed) Invoke(mb, method, null);
			}
		}

		/// <summary>Calls a method on every active script, as the engine does for messages such as
		/// OnApplicationFocus.</summary>
		public static void Broadcast(string method, object value)
		{
			foreach (Component c in all.ToArray())
			{
				if (c is MonoBehaviour mb && mb.enabledState && !mb.destroyed) Call(mb, method, value, false);
			}
		}

		internal static void RequestScene(int index)
		{
			if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not in the build");
			sceneToLoad = index;
		}

		static void LoadPendingScene()
		{
			int index = sceneToLoad;
			sceneToLoad = -1;
			foreach (Transform root in roots.ToArray())
			{
				if (!root.gameObject.persistent) pendingDestroy.Add(root.gameObject);
			}
			DestroyPending();
			activeScene = index;
			loading = true;
			List<Transform> before = new List<Transform>(roots);
			try
			{
				scenes[index]();
			}
			finally
			{
				loading = false;
			}
			foreach (Transform root in roots.ToArray())
			{
				if (!before.Contains(root)) RefreshTree(root.gameObject);
			}
			Broadcast("OnLevelWasLoaded", index);
		}

		static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch)
				{
					if (o.destroyed) continue;
					if (o is GameObject go) DestroyTree(go);
					else if (o is Component c) DestroyComponent(c);
				}
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			Transform t = go.transform;
			if (t.parent != null) t.parent.children.Remove(t);
			else roots.Remove(t);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.enabledState)
			{
				c.enabledState = false;
				Invoke(c, "OnDisable", null);
			}
			if (c.awoken) Invoke(c, "OnDestroy", null);
			c.destroyed = true;
			all.Remove(c);
			c.gameObject.components.Remove(c);
			foreach (Coroutine co in coroutines)
			{
				if (co.owner == c) co.done = true;
			}
		}

		/// <summary>Brings a component's Awake, OnEnable and OnDisable in line with its state.</summary>
		internal static void Refresh(Component c)
		{
			if (loading || c.destroyed || c.gameObject.isPrefab) return;
			bool goActive = c.gameObject.activeInHierarchy;
			if (goActive && !c.awoken)
			{
				c.awoken = true;
				Invoke(c, "Awake", null);
				goActive = c.gameObject.activeInHierarchy;
			}
			bool want = goActive && (!(c is Behaviour) || ((Behaviour)c).enabled);
			if (want && !c.enabledState)
			{
				c.enabledState = true;
				Invoke(c, "OnEnable", null);
			}
			else if (!want && c.enabledState)
			{
				c.enabledState = false;
				Invoke(c, "OnDisable", null);
			}
			if (!goActive)
			{
				foreach (Coroutine co in coroutines)
				{
					if (co.owner == c) co.done = true;
				}
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			if (loading) return;
			foreach (Component c in go.components.ToArray()) Refresh(c);
			foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			if (methods.TryGetValue(key, out MethodInfo cached)) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
				}
			}
			methods[key] = found;
			return found;
		}

		static object Invoke(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return null;
			object result = null;
			Guard(() => result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }));
			return result;
		}

		/// <summary>Calls a named method with one argument or none; false when there is no such method.</summary>
		internal static bool Call(Component c, string name, object arg, bool convert)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object value = arg;
				if (convert && arg is string s && pt != typeof(string))
				{
					value = pt.IsEnum ? Enum.Parse(pt, s, true) : Convert.ChangeType(s, pt, System.Globalization.CultureInfo.InvariantCulture);
				}
				args = new[] { value };
			}
			Guard(() => m.Invoke(c, args));
			return true;
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				errors.Add(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
				Debug.LogError(inner.GetType().Name + ": " + inner.Message);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = methodName };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (co.resumeFrame > Time.frameCount) continue;
				if (co.waitingOn is WaitForSeconds && Time.time < co.resumeTime) continue;
				if (co.waitingOn is Coroutine inner && !inner.done) continue;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more = false;
				Guard(() => more = top.MoveNext());
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				object y = top.Current;
				co.waitingOn = y;
				co.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
				else if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				return;
			}
		}

		/// <summary>Copies a hierarchy; map collects original-to-copy pairs for every object and component.</summary>
		internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			if (map == null) map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy = CopyTree(original, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Value is Component c && !(c is Transform)) Remap(c, map, new HashSet<object>());
			}
			loading = wasLoading;
			RefreshTree(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			map[original] = copy;
			map[original.transform] = copy.transform;
			if (!original.activeSelf) copy.SetActive(false);
			Transform t = copy.transform;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = original.transform.localPosition;
			t.localRotation = original.transform.localRotation;
			t.localScale = original.transform.localScale;
			foreach (Component c in original.components)
			{
				if (c is Transform) continue;
				// Unity's Instantiate copies only serialized fields, but MemberwiseCopy copies
				// every field of the component, private and non-serialized ones included, so the
				// copy starts with all of the original's values.
				Component cc = (Component)MemberwiseCopy(c);
				cc.owner = copy;
				cc.awoken = cc.enabledState = cc.started = false;
				copy.components.Add(cc);
				all.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in original.transform.children) CopyTree(child.gameObject, t, map);
			return copy;
		}

		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object MemberwiseCopy(object o) { return memberwise.Invoke(o, null); }

		static void Remap(object target, Dictionary<Object, Object> map, HashSet<object> seen)
		{
			if (!seen.Add(target)) return;
			for (Type t = target.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(target);
					object nv = MapValue(v, map, seen);
					if (!ReferenceEquals(v, nv)) f.SetValue(target, nv);
				}
			}
		}

		static object MapValue(object v, Dictionary<Object, Object> map, HashSet<object> seen)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : v;
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map, seen), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(MapValue(item, map, seen));
				return copy;
			}
			Type type = v.GetType();
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(v is string) && !(v is Delegate) && !(type.Namespace ?? string.Empty).StartsWith("System"))
			{
				object copy = MemberwiseCopy(v);
				Remap(copy, map, seen);
				return copy;
			}
			// Collections other than arrays and generic lists, such as a Dictionary, and objects
			// of classes without Serializable are returned unchanged, so the copy shares them with
			// the original; Unity does not copy such fields at all.
			return v;
		}
	}
}
