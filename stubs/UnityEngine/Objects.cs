// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, written from what the game's scripts call. The host loop that
// drives them is in EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object o) { return this == (o as Object); }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Unity writes the type name with its namespace here, such as "(UnityEngine.GameObject)";
		/// this stub uses the short name, so the text reads "Cube (GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Copies a GameObject with its children and components; references to objects inside
		/// the copied hierarchy are pointed at their copies.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is GameObject go)
			{
				return (T)(Object)EngineHost.Clone(go, null);
			}
			Component c = original as Component;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			EngineHost.Clone(c.gameObject, map);
			return (T)map[c];
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate(original);
			Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (obj != null) EngineHost.pendingDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// Unity leaves a child object as it is and logs a warning, since only root objects are
			// kept across loads. This stub instead marks the root of the target's hierarchy, so
			// the whole tree persists.
			go.transform.root.gameObject.persistent = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool persistent;
		internal bool isPrefab;
		bool active = true;

		/// <summary>
		/// Any string is stored and compared by plain equality here. Unity throws when a tag not
		/// defined in the project is assigned, and logs an error when CompareTag is given one.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept; Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.owner = this;
			components.Add(t);
			transform = t;
			EngineHost.roots.Add(t);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!active || isPrefab || destroyed) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			EngineHost.RefreshTree(this);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			EngineHost.all.Add(c);
			EngineHost.Refresh(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T found) return found;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found) where T : class
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.isPrefab) return;
			found.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.children) Collect(child, includeInactive, found);
		}

		/// <summary>Calls the named method on every script of this object, as NGUI buttons do.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed && EngineHost.Call(c, methodName, value, true)) received = true;
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Finds an active object by name, or by a path from a root object.</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (Transform root in EngineHost.roots.ToArray())
				{
					if (root.name != parts[0]) continue;
					Transform t = root.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (Transform root in EngineHost.roots.ToArray())
			{
				GameObject found = FindIn(root, name);
				if (found != null) return found;
			}
			return null;
		}

		static GameObject FindIn(Transform t, string name)
		{
			if (!t.gameObject.activeInHierarchy) return null;
			if (t.name == name) return t.gameObject;
			foreach (Transform child in t.children)
			{
				GameObject found = FindIn(child, name);
				if (found != null) return found;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		internal bool enabledState;
		internal bool started;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return owner.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				EngineHost.Refresh(this);
			}
		}

		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)EngineHost.FindMethod(GetType(), methodName).Invoke(this, null);
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in EngineHost.coroutines)
			{
				if (c.owner == this && c.methodName == methodName) c.done = true;
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in EngineHost.coroutines)
			{
				if (c.owner == this && c.Has(routine)) c.done = true;
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.coroutines)
			{
				if (c.owner == this) c.done = true;
			}
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else EngineHost.roots.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			else EngineHost.roots.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineHost.RefreshTree(gameObject);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Finds a child by name, or by a path of names separated by '/', inactive ones too.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
				{
					if (child.name == part && !child.destroyed) { next = child; break; }
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
