using UnityEngine;

/// <summary>
/// Starts and ends a run. A normal run's best is saved before its stats and achievements, before the game over screen shows.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static bool playing;

	/// <summary>
	/// Fades the help screen out when the run starts; BonusLevel points it at the bonus help screen.
	/// </summary>
	public TweenAlpha helpPanelTween;

	//bonus level
	public BonusBirdControl bonusBirdScript;
	public BonusTimer bonusTimerScript;

	void Awake()
	{
		playing = false;
	}

	public void ReadyPressed()
	{
		helpPanelTween.PlayForward();
		playing = true;

		GetComponent<HighscoreProgressBar>().StartSliderBars();

		if(BonusLevel.playingBonusLevel)
		{
			bonusBirdScript.GameStarted();
			bonusTimerScript.StartTimer();
			// The tokens are spent on this bonus run.
			PlayerPrefs.SetInt("BonusTokens", 0);
		}
	}

	public void GameOver()
	{
		playing = false;

		if(!BonusLevel.playingBonusLevel)
		{
			GetComponent<BonusTokens>().SaveTokens();
			GetComponent<PrizeWheel>().AddDistance(Mathf.CeilToInt(LevelManager.distTravelled));
			GetComponent<GameOver>().StartGameOver();
			StatsManager.SaveStats();
		}
		else
		{
			StatsManager.SaveBonusLevelStats();
			GetComponent<GameOver>().BonusGameOver();
		}
	}
}
