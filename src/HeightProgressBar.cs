/*
 * Sets a slider each frame to the car plane's height divided by maxHeight, unless the
 * ShowHeightBar preference is below 1.
 */
using UnityEngine;

public class HeightProgressBar : MonoBehaviour {

	public Transform carPlaneObject;
	public UISlider heightSlider;
	public UISlider progressSlider;
	public UISlider flagSlider;
	private float carPlaneHeight;
	public float maxHeight;

	
	void Start () {
		if(PlayerPrefs.GetInt("ShowHeightBar", 1) < 1){
			heightSlider.gameObject.SetActive(false);
			enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Rounds to two decimals first: y of 2.346 with maxHeight 10 gives 2.35 / 10 = 0.235.
		heightSlider.value = (Mathf.Round(carPlaneObject.position.y*100)/100f)/maxHeight;
	}
}
