using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	/// <summary>
	/// Plays the host's part: starts the highscore stand-in server, registers the scenes, loads scene
	/// 0 and runs frames, then carries out typed commands one line at a time.
	/// </summary>
	public sealed class Session : IDisposable
	{
		readonly HighscoreServer server = new HighscoreServer("YOUR_PRIVATE_KEY");

		public Session()
		{
			server.Start();
			Scenes.Register(server.Url);
			EngineHost.Boot();
			EngineHost.Frame();
			EngineHost.Frame();
			EngineHost.Broadcast("OnApplicationFocus", true);
		}

		public bool Quit { get { return EngineHost.quitRequested; } }

		/// <summary>Carries out one command, runs a frame, and returns what it shows.</summary>
		public string Run(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return string.Empty;
			string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
			string output = string.Empty;
			switch (words[0])
			{
				case "send":
					// The object's name may hold spaces: the shortest leading words that name an active object.
					// Else a game class's name, whose public static method is called, as the car's code does.
					string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					GameObject target = null;
					int n = 0;
					while (target == null && ++n < parts.Length) target = GameObject.Find(string.Join(" ", parts, 0, n));
					Type game = target == null && parts.Length > 1 ? typeof(GameManager).Assembly.GetType(parts[0]) : null;
					if (target == null && game == null) return "no active object or game class in \"" + rest + "\"";
					if (game != null) n = 1;
					string[] values = new string[parts.Length - n - 1];
					Array.Copy(parts, n + 1, values, 0, values.Length);
					// A tapped button's press runs inside the frame, before its end-of-frame destroys.
					EngineHost.Frame(() => Send(target, game, parts[n], values));
					return output;
				case "wait":
					EngineHost.Wait(Number(rest));
					return string.Empty;
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
					break;
				case "tilt":
					Input.acceleration = new Vector3(Number(rest), 0, 0);
					break;
				case "touch":
					Input.SetTouch(Number(rest));
					break;
				case "load":
					SceneManager.LoadScene(int.Parse(rest));
					EngineHost.Frame();
					break;
				case "show":
					output = Show(rest);
					break;
				case "pref":
					output = Pref(rest);
					break;
				case "fbuser":
					// The account that the next Facebook login answers with.
					string[] user = rest.Split(new[] { ' ' }, 2);
					LocalUser.Id = user[0];
					LocalUser.Name = user.Length > 1 ? user[1] : string.Empty;
					break;
				case "quit":
					Application.Quit();
					return string.Empty;
				default:
					return "unknown command " + words[0] + " (send, wait, key, tilt, touch, load, show, pref, fbuser, quit)";
			}
			EngineHost.Frame();
			return output;
		}

		/// <summary>A press: the plain form, METHOD with at most one value, is sent to every script on
		/// the object; SCRIPT.METHOD calls that script alone; several values go to the method's
		/// parameters. With no object, a game class's public static method is called.</summary>
		static void Send(GameObject target, Type game, string call, string[] values)
		{
			int dot = call.IndexOf('.');
			string script = dot < 0 ? null : call.Substring(0, dot), method = call.Substring(dot + 1);
			if (game != null)
			{
				if (!Call(Method(game, method, values.Length, BindingFlags.Public | BindingFlags.Static), null, values)) Debug.LogError(game.Name + " has no public static " + method + "!");
				return;
			}
			if (script == null && values.Length < 2)
			{
				target.SendMessage(method, values.Length == 1 ? values[0] : null);
				return;
			}
			bool received = false;
			foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
			{
				if (script != null && mb.GetType().Name != script) continue;
				received |= Call(Method(mb.GetType(), method, values.Length, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), mb, values);
			}
			if (!received) Debug.LogError("SendMessage " + call + " has no receiver!");
		}

		static MethodInfo Method(Type type, string name, int count, BindingFlags flags)
		{
			foreach (MethodInfo m in type.GetMethods(flags))
			{
				if (m.Name == name && m.GetParameters().Length == count) return m;
			}
			return null;
		}

		/// <summary>Calls the method with the typed values converted to its parameters; false when there is none.</summary>
		static bool Call(MethodInfo m, object target, string[] values)
		{
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				Type t = ps[i].ParameterType;
				args[i] = t.IsEnum ? Enum.Parse(t, values[i], true) : Convert.ChangeType(values[i], t, CultureInfo.InvariantCulture);
			}
			m.Invoke(target, args);
			return true;
		}

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>An object by name, or by a path that starts at any object's name, inactive ones too.</summary>
		public static GameObject FindAny(string path)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			foreach (Transform root in EngineHost.Roots())
			{
				Transform t = root.name == parts[0] ? root : Search(root, parts[0]);
				if (t != null && parts.Length > 1) t = t.Find(parts[1]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		static Transform Search(Transform t, string name)
		{
			foreach (Transform child in t)
			{
				Transform found = child.name == name ? child : Search(child, name);
				if (found != null) return found;
			}
			return null;
		}

		static string Show(string name)
		{
			GameObject go = FindAny(name);
			if (go == null) return name + ": not found";
			StringBuilder s = new StringBuilder(go.name + ": " + (go.activeInHierarchy ? "active" : "inactive"));
			UILabel label = go.GetComponent<UILabel>();
			if (label != null) s.Append(", text \"" + label.text + "\"");
			UIWidget widget = go.GetComponent<UIWidget>();
			if (widget != null) s.Append(", colour " + widget.color + ", alpha " + widget.alpha.ToString("F2", CultureInfo.InvariantCulture));
			UIPanel panel = go.GetComponent<UIPanel>();
			if (panel != null) s.Append(", alpha " + panel.alpha.ToString("F2", CultureInfo.InvariantCulture));
			UISlider slider = go.GetComponent<UISlider>();
			if (slider != null) s.Append(", value " + slider.value.ToString("F3", CultureInfo.InvariantCulture));
			s.Append(", position " + go.transform.position + ", rotation " + go.transform.eulerAngles);
			return s.ToString();
		}

		static string Pref(string key)
		{
			if (!PlayerPrefs.HasKey(key)) return key + " = (not set)";
			string s = PlayerPrefs.GetString(key, null);
			if (s != null) return key + " = \"" + s + "\"";
			const int none = int.MinValue;
			int i = PlayerPrefs.GetInt(key, none);
			return key + " = " + (i != none ? i.ToString() : PlayerPrefs.GetFloat(key).ToString(CultureInfo.InvariantCulture));
		}

		public void Dispose() { server.Dispose(); }
	}
}
