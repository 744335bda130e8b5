// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// Tweens the local scale.
/// </summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Apply(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}
