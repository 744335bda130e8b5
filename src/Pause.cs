using UnityEngine;

public class Pause : MonoBehaviour
{
	public static bool paused;

	/// <summary>
	/// Stops or restarts game time and quietens or restores the sounds on the "Sounds" object.
	/// </summary>
	public void SetPaused(bool pause)
	{
		paused = pause;
		Time.timeScale = pause ? 0f : 1f;
		GameObject.Find("Sounds").GetComponent<SoundManager>().SetPausedState(pause);
	}

	public void ResetTimeScale()
	{
		Time.timeScale = 1f;
		paused = false;
	}
}
