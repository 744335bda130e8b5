/*
 * Each frame a ray is cast 100 units down from raycasterObject against waterLayer, and the buoy's
 * y moves a smoothSpeed fraction toward the hit point; on a miss it stays put. OnEnable resets its
 * local position to (-7, 0, 0).
 */
using UnityEngine;

public class BuoyScript : MonoBehaviour {

	public float smoothSpeed;

	public Transform raycasterObject;
	public LayerMask waterLayer;

	private RaycastHit hit;

	void OnEnable () {
		transform.localPosition = new Vector3(-7, 0, 0);
	}

	void Update () {
		//cast a ray downwards
		if(Physics.Raycast(raycasterObject.position, Vector3.down, out hit, 100, waterLayer)){
			//move buoy to collision Y pos
			float newYPos = Mathf.Lerp(transform.position.y, hit.point.y, smoothSpeed);
			transform.position = new Vector3(transform.position.x, newYPos, 0);
		}
	}

}
