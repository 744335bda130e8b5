using UnityEngine;
using System.Collections;

public class Firework : MonoBehaviour
{
	/// <summary>
	/// After the lifetime the explosion is spawned where the firework is and the firework is
	/// destroyed.
	/// </summary>
	public void Init(float lifetime, GameObject explosionPrefab)
	{
		StartCoroutine(Explode(lifetime, explosionPrefab));
	}

	IEnumerator Explode(float lifetime, GameObject explosionPrefab)
	{
		yield return new WaitForSeconds(lifetime);

		Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
