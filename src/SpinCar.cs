/*
 * Lets the player spin the car preview by dragging: while pressed, the first touch's horizontal
 * movement sets a spin amount, which decays toward zero after release, and after waitTime seconds
 * of stillness the car eases back to its default rotation. A double click runs a smoothed
 * 360-degree turn during which drag handling is skipped. The pressed, finishedSpin, resetting,
 * doing360 and doUpdate flags coordinate Update with the two coroutines; a new press or a
 * re-enable clears resetting, which ends a running reset.
 */
using UnityEngine;
using System.Collections;

public class SpinCar : MonoBehaviour
{
	public Transform carRotateParent;
	public float iosRotateSpeed = 8f;
	public float androidRotateSpeed = 20f;
	float rotateSpeed;
	public float speedDecay = 0.25f;
	public float waitTime = 2f;
	public float resetRotTime = 2f;
	public float threeSixtyTime = 1.5f;
	
	bool pressed = false;
	float spin = 0;
	bool finishedSpin = true;
	float waitTimer = 0f;
	bool resetting = false;
	bool doUpdate = false;
	bool doing360 = false;

	void Awake()
	{
		rotateSpeed = androidRotateSpeed;
	}

	void OnEnable()
	{
		doUpdate = false;
		resetting = false;
		carRotateParent.rotation = Quaternion.identity;
	}

	// Start, spin car
	void OnPress(bool isDown)
	{
		if(isDown)
		{
			pressed = true;
			resetting = false;
			doUpdate = true;
			finishedSpin = false;
			doing360 = false;
		}
		else
		{
			pressed = false;
		}
	}

	void OnDoubleClick()
	{
		doing360 = true;
		StartCoroutine(ThreeSixtySpin());
	}

	IEnumerator ThreeSixtySpin()
	{
		float startYRot = this.carRotateParent.eulerAngles.y;
		float endYRot = startYRot + 360f;
		float currYRot = startYRot;
		float t = 0f;
		while(doing360&&t<=1f)
		{
			t += Time.deltaTime / threeSixtyTime;
			// SmoothStep eases the turn in and out; t can pass 1 on the last frame, and SmoothStep
			// clamps it.
			currYRot = Mathf.Lerp(startYRot, endYRot, Mathf.SmoothStep(0f, 1f, t));
			carRotateParent.rotation = Quaternion.Euler(new Vector3(0f, currYRot, 0f));
			yield return null;
		}
		doing360 = false;
	}

	void Update()
	{
		if(doUpdate && !doing360)
		{
			if(pressed)
			{
				// Reading touch 0 relies on a touch being active while pressed.
				spin = Input.GetTouch(0).deltaPosition.x * Time.deltaTime * rotateSpeed;
			}
			else if(!finishedSpin)
			{
				// With the default decay of 0.25 a spin of 4 becomes 3, then 2.25 and so on, until
				// it lies within ±0.02; then the spin counts as finished and the wait timer
				// starts.
				if(spin < -0.02f || spin > 0.02f)
				{
					spin = Mathf.Lerp(spin, 0f, speedDecay);
				}
				else
				{
					finishedSpin = true;
					waitTimer = waitTime;
				}
			}
			else if(waitTimer < 0f)
			{
				doUpdate = false;
				// doUpdate is cleared so Update does nothing until the next press, and the reset
				// ends early if a press clears resetting.
				resetting = true;
				StartCoroutine(SmoothRotate(carRotateParent.rotation, Quaternion.identity, resetRotTime));
			}
			else
			{
				waitTimer -= Time.deltaTime;
			}

			// The car turns around the world vertical axis through the origin, not its own pivot.
			carRotateParent.RotateAround(Vector3.zero, Vector3.up, -spin);
		}
	}

	IEnumerator SmoothRotate(Quaternion startRot, Quaternion endRot, float seconds)
	{
		float t = 0;
		while(resetting&&t<=1f)
		{
			t += Time.deltaTime / seconds;
			carRotateParent.rotation = Quaternion.Slerp(startRot, endRot, Mathf.SmoothStep(0f, 1f, t));
			yield return null;
		}
		resetting = false;
	}

}
