using UnityEngine;

/// <summary>
/// Keeps the camera on the target: the offsets are fractions of the view, so the target sits
/// xPercent of the view's width from its left edge and yPercent of its height from its bottom. The
/// camera eases there by followSpeed of the way each frame, after the Update calls.
/// </summary>
public class FollowCamera : MonoBehaviour
{
	public Transform target;
	public float followSpeed = 0.1f;

	private float xPercent = 0.5f;
	private float yPercent = 0.5f;

	public void SetTarget(Transform newTarget)
	{
		target = newTarget;
	}

	public void SetOffset(float xPercentage, float yPercentage)
	{
		xPercent = xPercentage;
		yPercent = yPercentage;
	}

	void LateUpdate()
	{
		Camera cam = GetComponent<Camera>();
		// Size of the view at the target's depth.
		float viewHeight = 2f * Mathf.Abs(target.position.z - transform.position.z) * System.MathF.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float viewWidth = viewHeight * cam.aspect;

		Vector3 wantedPos = new Vector3(target.position.x + (0.5f - xPercent) * viewWidth, target.position.y + (0.5f - yPercent) * viewHeight, transform.position.z);
		transform.position = Vector3.Lerp(transform.position, wantedPos, followSpeed);
	}
}
