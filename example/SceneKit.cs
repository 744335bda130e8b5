using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds a scene's objects in code, as the engine would load them from a scene file. Fill then
	/// sets every object field the scripts left unset by one rule: a script type takes the scene's
	/// component of that type; any other object field takes a child named after the field, shared by
	/// fields of the same name.
	/// </summary>
	public class SceneKit
	{
		readonly List<GameObject> objects = new List<GameObject>();
		readonly Dictionary<string, GameObject> shared = new Dictionary<string, GameObject>();
		static readonly Assembly gameAssembly = typeof(GameOver).Assembly;

		public GameObject Obj(string name, GameObject parent = null, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			if (!active) go.SetActive(false);
			objects.Add(go);
			return go;
		}

		/// <summary>An object with one component, under a parent.</summary>
		public T Obj<T>(string name, GameObject parent = null, bool active = true) where T : Component
		{
			return Add<T>(Obj(name, parent, active));
		}

		public T Add<T>(GameObject go) where T : Component
		{
			T c = go.GetComponent<T>() ?? go.AddComponent<T>();
			if (c is UITweener tween) tween.enabled = false;
			return c;
		}

		/// <summary>Children with the given names (paths make nested children), each with the component.</summary>
		public void Children<T>(GameObject parent, params string[] paths) where T : Component
		{
			foreach (string path in paths) Add<T>(Path(parent, path));
		}

		/// <summary>The child at a path of names, made where missing.</summary>
		public GameObject Path(GameObject parent, string path)
		{
			GameObject go = parent;
			foreach (string part in path.Split('/'))
			{
				Transform t = go.transform.Find(part);
				go = t != null ? t.gameObject : Obj(part, go);
			}
			return go;
		}

		/// <summary>A prefab: an asset that Instantiate copies, not part of the scene.</summary>
		public GameObject Prefab(string name)
		{
			GameObject go = Obj(name);
			EngineHost.MakePrefab(go);
			return go;
		}

		/// <summary>The shared object for a field name, made under the owner when first asked for.</summary>
		public GameObject Shared(string name, GameObject owner)
		{
			GameObject go;
			if (!shared.TryGetValue(name, out go))
			{
				go = Obj(name.Substring(name.LastIndexOf('/') + 1), owner);
				shared[name] = go;
			}
			return go;
		}

		/// <summary>Names an existing object as the one shared by fields of that name.</summary>
		public GameObject Share(string name, GameObject go)
		{
			shared[name] = go;
			return go;
		}

		/// <summary>The first component of the type among this scene's objects, inactive ones too.</summary>
		public T Find<T>() where T : class
		{
			foreach (GameObject go in objects)
			{
				T c = go.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}

		public void SetInactive(params string[] names)
		{
			foreach (string name in names) shared[name].SetActive(false);
		}

		/// <summary>Fills the unset object fields of every script in the scene.</summary>
		public void Fill()
		{
			for (int i = 0; i < objects.Count; i++)
			{
				foreach (Component c in objects[i].GetComponents<Component>())
				{
					if (c.GetType().Assembly == gameAssembly) FillFields(c, c.gameObject, string.Empty);
				}
			}
		}

		/// <summary>Fields of a nested settings class share only within it: their keys carry its name.</summary>
		void FillFields(object target, GameObject owner, string prefix)
		{
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsDefined(typeof(HideInInspector), false) || f.GetValue(target) != null) continue;
				object value = Make(f.FieldType, prefix + f.Name, owner);
				if (value != null) f.SetValue(target, value);
			}
		}

		object Make(Type type, string name, GameObject owner)
		{
			if (type == typeof(GameObject)) return Shared(name, owner);
			if (type == typeof(Transform)) return Shared(name, owner).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				Component existing = type.Assembly == gameAssembly ? (Component)typeof(SceneKit).GetMethod("Find").MakeGenericMethod(type).Invoke(this, null) : null;
				if (existing != null) return existing;
				GameObject go = Shared(name, owner);
				return typeof(SceneKit).GetMethod("Add").MakeGenericMethod(type).Invoke(this, new object[] { go });
			}
			name = name.Substring(name.LastIndexOf('/') + 1);
			if (type == typeof(Material)) return new Material(name);
			if (type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(AnimationCurve)) return AnimationCurve.EaseInOut(0, 0, 1, 1);
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == gameAssembly)
			{
				object value = Activator.CreateInstance(type);
				FillFields(value, Shared(name, owner), name + "/");
				return value;
			}
			return null;
		}
	}
}
