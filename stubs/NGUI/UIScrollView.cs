// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// A scrolling area; only putting it back to where it started is used.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	[SerializeField] Vector3 mStartPosition;
	[SerializeField] bool mHasStartPosition = false;

	void Awake()
	{
		mStartPosition = transform.localPosition;
		mHasStartPosition = true;
	}

	/// <summary>
	/// Moves the transform back to the local position it had on Awake.
	/// </summary>
	public void ResetPosition()
	{
		if (!mHasStartPosition)
		{
			// Not awake yet, so it has not moved from its start.
			Awake();
			return;
		}
		transform.localPosition = mStartPosition;
	}
}
