using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the flap animation speed of every child model from the MovingObject's move speed, so
/// faster objects flap faster.
/// </summary>
public class Bird : MonoBehaviour {

	MovingObject parentscript;

	void Awake () {
		parentscript = GetComponent<MovingObject>();  //get the MovingObject attached to parent
	}
	
	void OnEnable () {
		StartCoroutine(WaitThenGetSpeed());  //wait as only want to do it after moving object has finished awake() and has a speed
	}
	
	IEnumerator WaitThenGetSpeed ()  //wait as only want to do it after moving object has finished awake() and has a speed
	{
		yield return new WaitForSeconds(0.5f);
		foreach (Transform child in transform) {
			// Each direct child needs an Animation with a "Base Stack" clip, or this throws.
			child.GetComponent<Animation>()["Base Stack"].speed = parentscript.GetMoveSpeed();
		}
	}

}
