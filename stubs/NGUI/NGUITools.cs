// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// Helpers for building the interface.
/// </summary>
public static class NGUITools
{
	/// <summary>
	/// Copies the prefab under the parent, with a zero local position, no rotation, unit scale
	/// and the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
