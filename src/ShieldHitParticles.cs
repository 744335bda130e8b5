/*
 * Keeps the effect pinned to the car's position every frame and destroys it after timeUntilDestroy
 * seconds of unpaused play; time spent paused or outside play does not count.
 */
using UnityEngine;
using System.Collections;

public class ShieldHitParticles : MonoBehaviour {

	public float timeUntilDestroy;

	Transform carTransform;

	IEnumerator Start()
	{
		carTransform = GameObject.Find("Car_Plane").transform;

		float timer = timeUntilDestroy;

		while(timer > 0f)
		{
			if(GameManager.playing && !Pause.paused)
			{
				timer -= Time.deltaTime;
			}
			yield return null;
		}

		Destroy(this.gameObject);
	}

	void Update()
	{
		transform.position = carTransform.position;
	}
}
