// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// Tweens the local position.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}
