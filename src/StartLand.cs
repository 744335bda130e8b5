/*
 * Scrolls the starting land left at the level speed until it reaches xRemovePos, then enables the
 * land spawner and deactivates itself.
 */
using UnityEngine;

public class StartLand : MonoBehaviour
{
	public MovingObjectSpawner landSpawnerScript;
	public float xRemovePos = -20f;

	void Update ()
	{
		transform.position += Vector3.left * LevelManager.moveSpeed * Time.deltaTime;

		if (transform.position.x <= xRemovePos)
		{
			landSpawnerScript.enabled = true;
			gameObject.SetActive(false);
		}
	}
}
