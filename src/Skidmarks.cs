/*
 * Places a pair of skidmark particle systems under the car's wheels on the current island and then
 * freezes them there. createSkidmarks clears old marks and emits in world space from the front or
 * back wheel position; after skidmarkTime seconds, stopSkidmarks pauses both systems and switches
 * them to local space so the marks stay put. currentIslandObject is static and starts as
 * startIsland, and getCurrentIsland reparents this object to it so the frozen marks move with that
 * island.
 */
using UnityEngine;
using System.Collections;

public class Skidmarks : MonoBehaviour {
	public GameObject startIsland;
	public static GameObject currentIslandObject = null;
	public Transform carObject;
	/// <summary>
	/// Small height above the island's position, used both when placing and when freezing the
	/// marks.
	/// </summary>
	float skidmarkOffset = 0.003f;
	public float skidmarkTime = 0.2f;
	/// <summary>
	/// Static and set only by stopSkidmarks here; while it is true, the timed coroutine skips
	/// stopping.
	/// </summary>
	public static bool skidmarksStopped;
	
	public Transform frontWheelsPos;
	public Transform backWheelsPos;
	public Transform leftWheelPos;
	public Transform rightWheelPos;

	public GameObject skidmarkLeft;
	public GameObject skidmarkRight;

	Vector3 endPos;
	
	public void Start(){
		currentIslandObject = startIsland;
	}
	
	public void getCurrentIsland(){
		transform.parent = currentIslandObject.transform;
	}
	
	public void createSkidmarks(){
		clearSkidmarks();
		
		skidmarkLeft.GetComponent<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.World;
		// Each system is offset in depth to its wheel's world z, so the left and right tracks sit
		// apart.
		skidmarkLeft.transform.localPosition = new Vector3(0, 0, leftWheelPos.position.z);
		skidmarkRight.GetComponent<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.World;
		skidmarkRight.transform.localPosition = new Vector3(0, 0, rightWheelPos.position.z);
		
		// The sign of the rotation quaternion's z component picks the wheel pair: below 0 emits
		// from the front wheels, otherwise from the back wheels.
		if(carObject.transform.rotation.z < 0f){
			transform.position = new Vector3(frontWheelsPos.position.x, currentIslandObject.transform.position.y + skidmarkOffset, 0);
		}
		else if(carObject.transform.rotation.z >= 0f){
			transform.position = new Vector3(backWheelsPos.position.x, currentIslandObject.transform.position.y + skidmarkOffset, 0);
		}
		
		StartCoroutine(SkidmarksUpdate());
		
		skidmarkLeft.SetActive(true);
		skidmarkRight.SetActive(true);
		skidmarkLeft.GetComponent<ParticleSystem>().Play();
		skidmarkRight.GetComponent<ParticleSystem>().Play();
	}

	public void stopSkidmarks(){
		skidmarkLeft.GetComponent<ParticleSystem>().Pause();
		skidmarkLeft.GetComponent<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.Local;
		// In local space each system is placed at the negated sum of the island's and this
		// object's local x, and at the island's negated local y minus skidmarkOffset.
		skidmarkLeft.transform.localPosition = new Vector3(-currentIslandObject.transform.localPosition.x - transform.localPosition.x, -currentIslandObject.transform.localPosition.y - skidmarkOffset, 0);
		skidmarkRight.GetComponent<ParticleSystem>().Pause();
		skidmarkRight.GetComponent<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.Local;
		skidmarkRight.transform.localPosition = new Vector3(-currentIslandObject.transform.localPosition.x - transform.localPosition.x, -currentIslandObject.transform.localPosition.y - skidmarkOffset, 0);
		skidmarksStopped = true;
	}

	public void clearSkidmarks(){
		skidmarkLeft.GetComponent<ParticleSystem>().Clear();
		skidmarkRight.GetComponent<ParticleSystem>().Clear();
		skidmarkLeft.SetActive(false);
		skidmarkRight.SetActive(false);
	}

	private IEnumerator SkidmarksUpdate()
	{
		float timer = 0f;
		while(timer<skidmarkTime)
		{
			timer += Time.deltaTime;
			yield return null;
		}
		if(!skidmarksStopped){
			stopSkidmarks();
		}
	}
	
}
