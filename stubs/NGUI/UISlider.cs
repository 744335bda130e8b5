// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// A progress bar or slider with a value from 0 to 1.
/// </summary>
public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 0f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
