/*
 * Slides a social tab open or closed with a position tween and fades a white background along with
 * it, using a four-state machine so presses during a tween are ignored. TabTweenFinished completes
 * the transition when called and hides the background after closing.
 */
using UnityEngine;

public class SocialTab : MonoBehaviour
{
	enum TabState{ closed, closing, open, opening }

	public TweenPosition tabTween;
	public TweenAlpha whiteBGTween;
	GameObject whiteBGObj;

	/// <summary>
	/// Starts as closed, the enum's first value.
	/// </summary>
	TabState currState;

	void Start()
	{
		whiteBGObj = whiteBGTween.gameObject;
	}

	public void TabTweenFinished()
	{
		if(currState == TabState.opening)
		{
			currState = TabState.open;
		}
		else if(currState == TabState.closing)
		{
			currState = TabState.closed;
			whiteBGObj.SetActive(false);
		}
	}

	public void TabPressed()
	{
		if(currState == TabState.open || currState == TabState.closed)
		{
			tabTween.Toggle();
			if(currState == TabState.open)
			{
				currState = TabState.closing;
			}
			else if(currState == TabState.closed)
			{
				currState = TabState.opening;
				whiteBGObj.SetActive(true);
			}
			// Toggle WhiteBG Alpha Fade
			whiteBGTween.Toggle();
		}
	}

	public void WhiteBGPressed()
	{
		// Tapping the background closes the tab only when it is fully open.
		if(currState == TabState.open)
		{
			tabTween.Toggle();
			whiteBGTween.Toggle();
			currState = TabState.closing;
		}
	}
}
