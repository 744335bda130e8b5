using UnityEngine;

/// <summary>
/// Moves left with the level at the level speed plus its own speed, picked on Awake, and is removed
/// once it is past xRemovePos.
/// </summary>
public class MovingObject : MonoBehaviour
{
	public float minSpeed;
	public float maxSpeed;
	public float xRemovePos = -20f;

	private float moveSpeed;

	void Awake()
	{
		moveSpeed = Random.Range(minSpeed, maxSpeed);
	}

	void Update()
	{
		transform.position += Vector3.left * (LevelManager.moveSpeed + moveSpeed) * Time.deltaTime;

		if(transform.position.x < xRemovePos)
		{
			Destroy(gameObject);
		}
	}

	public float GetMoveSpeed()
	{
		return moveSpeed;
	}
}
