using UnityEngine;

public class Enemy : MonoBehaviour
{
	/// <summary>
	/// Particles shown when this enemy dies; RandomEnemyColour picks them to match its colour.
	/// </summary>
	public GameObject DeathParticles { get; private set; }

	public void SetDeathParticles(GameObject particles)
	{
		DeathParticles = particles;
	}
}
