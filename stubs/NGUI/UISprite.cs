// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// A widget that shows a named sprite from an atlas, optionally only partly filled.
/// </summary>
public class UISprite : UIWidget
{
	public string spriteName = "";

	[SerializeField] float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
