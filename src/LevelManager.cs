using UnityEngine;

/// <summary>
/// Moves the level: while playing and not paused the speed is the base plus the tilt change, and
/// the distance grows by it.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public static float distTravelled;
	public static float moveSpeed;
	public static bool fiveHundredInSixtySecs;

	/// <summary>
	/// Base speed of a normal run; the bonus bird sets its own.
	/// </summary>
	public float baseSpeed = 8f;
	private float tiltSpeedChange;
	private float runTime;
	private bool stopped;

	void Awake()
	{
		distTravelled = 0f;
		moveSpeed = 0f;
		fiveHundredInSixtySecs = false;
	}

	void Update()
	{
		if(!stopped && GameManager.playing && !Pause.paused)
		{
			moveSpeed = baseSpeed + tiltSpeedChange;
			distTravelled += moveSpeed * Time.deltaTime;
			runTime += Time.deltaTime;

			if(distTravelled >= 500f && runTime <= 60f)
			{
				fiveHundredInSixtySecs = true;
			}
		}
	}

	public void SetBaseSpeed(float speed)
	{
		baseSpeed = speed;
	}

	public void SetTiltSpeedChange(float change)
	{
		tiltSpeedChange = change;
	}

	public void GameOver()
	{
		stopped = true;
		moveSpeed = 0f;
	}
}
