// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// Tweens the colour of the widget on the same object.
/// </summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Apply(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = Color.Lerp(from, to, factor);
	}
}
