using UnityEngine;
using System.Collections;

/// <summary>
/// While enabled and playing, spawns copies of objectPrefab at xSpawnPos, ahead of the screen, at
/// random gaps and heights. StopAllCoroutines ends the spawning for good.
/// </summary>
public class MovingObjectSpawner : MonoBehaviour
{
	public GameObject objectPrefab;

	public float minTimeBetweenSpawns = 1f;
	public float maxTimeBetweenSpawns = 3f;
	public float minYPos = 0f;
	public float maxYPos = 5f;
	public float xSpawnPos = 12f;

	/// <summary>
	/// Spreads numToFillScreenWithAtStart copies from -xSpawnPos to xSpawnPos before spawning.
	/// </summary>
	public bool fillScreenAtStart;
	public int numToFillScreenWithAtStart;

	// Start runs after every Awake, so the values BonusLevel sets are in place.
	void Start()
	{
		if(fillScreenAtStart)
		{
			for(int i = 0; i < numToFillScreenWithAtStart; i++)
			{
				Spawn(Mathf.Lerp(-xSpawnPos, xSpawnPos, (float)i / numToFillScreenWithAtStart));
			}
		}

		StartCoroutine(SpawnObjects());
	}

	IEnumerator SpawnObjects()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(minTimeBetweenSpawns, maxTimeBetweenSpawns));

			if(enabled && GameManager.playing && !Pause.paused)
			{
				Spawn(xSpawnPos);
			}
		}
	}

	void Spawn(float xPos)
	{
		Instantiate(objectPrefab, new Vector3(xPos, Random.Range(minYPos, maxYPos), 0f), Quaternion.identity);
	}
}
