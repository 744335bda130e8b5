/*
 * Each enable picks one random index for both the texture and the matching death particles, so the
 * two arrays must line up.
 */
using UnityEngine;

public class RandomEnemyColour : MonoBehaviour 
{
	public Texture[] colourTextures;
	public GameObject[] colourDeathParticlesPrefabs;

	public Renderer enemyRenderer;
	public Enemy enemyScript;

	void OnEnable ()
	{
		int rand = Random.Range(0, colourTextures.Length);
		enemyRenderer.material.mainTexture = colourTextures[rand];

		enemyScript.SetDeathParticles(colourDeathParticlesPrefabs[rand]);
	}
}
