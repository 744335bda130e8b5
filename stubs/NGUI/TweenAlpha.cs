// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// Tweens the alpha of the widget on the same object, or else of the panel on it.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Apply(float factor)
	{
		float a = Mathf.Lerp(from, to, factor);
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = a;
			return;
		}
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.alpha = a;
	}
}
