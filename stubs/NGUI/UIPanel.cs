// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// A group of widgets drawn together: its alpha (0..1) and its draw depth.
/// </summary>
public class UIPanel : MonoBehaviour
{
	public int depth = 0;

	[SerializeField] float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
