// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A call to make later: either a method (public or private, no arguments) named on a target
/// script, found by reflection when it runs, or a plain callback.
/// </summary>
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;

	Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	/// <summary>
	/// Makes the call. Returns false when there is nothing to call.
	/// </summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName))
			return false;

		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (System.Type type = target.GetType(); type != null; type = type.BaseType)
		{
			MethodInfo method = type.GetMethod(methodName, flags | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(target, null);
				return true;
			}
		}
		Debug.Log("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
		return false;
	}

	/// <summary>
	/// Runs every delegate in the list, in order.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		// A copy, so a call that changes the list does not break the loop.
		EventDelegate[] calls = list.ToArray();
		for (int i = 0; i < calls.Length; i++)
		{
			if (calls[i] != null)
				calls[i].Execute();
		}
	}
}
