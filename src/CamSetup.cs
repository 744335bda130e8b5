/*
 * Sets the camera's z distance and FollowCamera offsets from the screen aspect, clamped to 1.33 to
 * 1.78, so narrower screens pull the camera back and widen the offsets.
 */
using UnityEngine;

public class CamSetup : MonoBehaviour {



	void Start () {
		//max/min aspects
		float aspectMin = 1.33f;
		float aspectMax = 1.78f;

		float aspectDiff = aspectMax - aspectMin;

		float aspect = Mathf.Clamp(Camera.main.aspect, aspectMin, aspectMax);

		float aspectDiffCam = aspect - aspectMin;

		// zoomMod is 1 at the narrowest aspect and 0 at the widest. For example, 1.78 gives z -5
		// with offsets 0.2 and 0.1, and 1.33 gives z -7.5 with offsets 0.3 and 0.17.
		float zoomMod = 1 - aspectDiffCam / aspectDiff;


		float camMinDistance = 5;
		float camMaxDistance = 7.5f;

		float camDiff = camMaxDistance - camMinDistance;

		float camDis = -(camMinDistance + (camDiff*zoomMod));

		transform.position = new Vector3(transform.position.x, transform.position.y, camDis);

		//xPercent
		float xMinPercent = 0.2f;
		float xMaxPercent = 0.3f;

		float xDiff = xMaxPercent - xMinPercent;

		float xPercentage = xMinPercent + (xDiff*zoomMod);

		float yMinPercent = 0.1f;
		float yMaxPercent = 0.17f;

		float yDiff = yMaxPercent - yMinPercent;

		float yPercentage = yMinPercent + (yDiff*zoomMod);
		
		GetComponent<FollowCamera>().SetOffset(xPercentage, yPercentage);
	}
	

}
