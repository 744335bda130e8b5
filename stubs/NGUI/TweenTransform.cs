// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// Tweens position, rotation and local scale from one transform's to another's.
/// </summary>
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	protected override void Apply(float factor)
	{
		if (from == null || to == null)
			return;
		transform.position = Vector3.Lerp(from.position, to.position, factor);
		transform.rotation = Quaternion.Slerp(from.rotation, to.rotation, factor);
		transform.localScale = Vector3.Lerp(from.localScale, to.localScale, factor);
	}
}
