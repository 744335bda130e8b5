/*
 * Runs the achievement celebration on the game-over screen. AchievementsUnlocked stores the names
 * and marks GameOver. It immediately grants 2 shields, boosts and magnets per achievement in
 * PlayerPrefs, and hides the tip and buttons behind a white overlay. GameOver's coroutine then
 * calls ShowAchievements to play the icon scale tween. AchievementIconScaleTweenFinished fills in
 * the reward text and unlocks AchievementContinuePressed, which plays the icon, overlay and bar
 * tweens. AchievementIconPosTweenFinished restores the buttons, shows the name label, cycles names
 * through LoopAchievements when there are several, and then shows the bonus glow and prize wheel.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;

public class GameOverFooter : MonoBehaviour
{
	public string[] tips;
	public UILabel tipDisplayed;

	//achievement popup stuff
	public UILabel achievementUnlockedLabel;
	public UILabel achievementNameLabel;

	private string[] unlockedAchievementNames;
	private bool achievementUnlocked;

	/// <summary>
	/// Static; set to false whenever an achievement unlocks.
	/// </summary>
	public static bool viewedNewAchievements = true;

	public GameObject achievementSymbolObj;
	public GameObject whiteOverlayObj;
	public UILabel achievementPopupTitleLabel;

	public GameObject textObjectsParent;
	public UILabel shieldRewardsLabel;
	public UILabel boostRewardsLabel;
	public UILabel magnetRewardsLabel;

	/// <summary>
	/// Reward per achievement: 3 achievements grant 6 shields, 6 boosts and 6 magnets.
	/// </summary>
	private int numPowerupsPerAchievement = 2;

	public Transform topBarTransform;
	public Transform bottomBarTransform;

	public GameObject statsButtonObj;
	public GameObject scoresButtonObj;

	private bool allowContinue;

	public GameObject fireworkParticles;

	public void updateFooter()
	{
		// Random.Range with ints excludes the upper bound, so every index is valid, but tips must
		// not be empty.
		tipDisplayed.text = tips[Random.Range(0, tips.Length)];
	}

	/// <summary>
	/// Must run before GameOver's WaitAndShowGameOver reaches its achievement checks, since it sets
	/// GameOver's flag.
	/// </summary>
	public void AchievementsUnlocked(string[] achievementNames)
	{
		GetComponent<GameOver>().UnlockedAchievement();

		viewedNewAchievements = false;

		//refresh stats and garage buttons to show new achievement notification
		GetComponent<TabbedMenu>().RefreshStatsButton();

		achievementUnlocked = true;

		unlockedAchievementNames = achievementNames;

		tipDisplayed.gameObject.SetActive(false);
		statsButtonObj.SetActive(false);
		scoresButtonObj.SetActive(false);

		whiteOverlayObj.SetActive(true);
		// The bars are set to their TweenPosition start y so a later PlayForward slides them from
		// there.
		topBarTransform.localPosition = new Vector3(0, topBarTransform.GetComponent<TweenPosition>().from.y, 0);
		bottomBarTransform.localPosition = new Vector3(0, bottomBarTransform.GetComponent<TweenPosition>().from.y, 0);

		int numAchievements = unlockedAchievementNames.Length;
		// Rewards are saved at once, before any popup is shown.
		PlayerPrefs.SetInt("NumberOfShields", PlayerPrefs.GetInt("NumberOfShields", 0) + (numPowerupsPerAchievement * numAchievements));
		PlayerPrefs.SetInt("NumberOfBoosts", PlayerPrefs.GetInt("NumberOfBoosts", 0) + (numPowerupsPerAchievement * numAchievements));
		PlayerPrefs.SetInt("NumberOfMagnets", PlayerPrefs.GetInt("NumberOfMagnets", 0) + (numPowerupsPerAchievement * numAchievements));
	}

	public void ShowAchievements()
	{
		if (achievementUnlocked)
		{
			achievementSymbolObj.SetActive(true);
			achievementSymbolObj.GetComponent<TweenScale>().PlayForward();

			fireworkParticles.SetActive(true);
		}
	}

	public void AchievementIconScaleTweenFinished()
	{
		//determining number of achievements for text then displaying it
		achievementPopupTitleLabel.text = "ACHIEVEMENT" + (unlockedAchievementNames.Length > 1 ? "S" : string.Empty) + "\nUNLOCKED!";

		string newNumber = (numPowerupsPerAchievement * unlockedAchievementNames.Length).ToString();
		shieldRewardsLabel.text = newNumber;
		boostRewardsLabel.text = newNumber;
		magnetRewardsLabel.text = newNumber;

		textObjectsParent.SetActive(true);

		allowContinue = true;
	}

	//disabling white button object after icon has moved back, and displaying the achievement popup text
	public void AchievementIconPosTweenFinished()
	{
		whiteOverlayObj.SetActive(false);

		achievementUnlockedLabel.gameObject.SetActive(true);
		achievementNameLabel.gameObject.SetActive(true);

		statsButtonObj.SetActive(true);
		scoresButtonObj.SetActive(true);

		// Requires at least one name in the stored array.
		achievementNameLabel.text = unlockedAchievementNames[0];

		if (unlockedAchievementNames.Length > 1)
		{
			achievementUnlockedLabel.text = unlockedAchievementNames.Length.ToString() + " ACHIEVEMENTS UNLOCKED!";

			StartCoroutine(LoopAchievements());
		}

		// The glow and prize wheel appear here because GameOver skips them while an achievement is
		// pending.
		if (GetComponent<BonusTokens>().HaveEnoughTokens())
		{
			GetComponent<BonusLevel>().ShowBonusRadialGlow();
		}

		//as this is called after the tokens symbol has been displayed, we should only show the spin wheel after this has finished
		GetComponent<PrizeWheel>().ShowPrizeWheelIfEarned();
	}

	public void AchievementContinuePressed()
	{
		// Presses are ignored until the reward text is shown; nothing here sets the flag back to
		// false.
		if (allowContinue)
		{
			textObjectsParent.SetActive(false);

			achievementSymbolObj.GetComponent<TweenTransform>().PlayForward();
			whiteOverlayObj.GetComponent<TweenAlpha>().PlayForward();
			topBarTransform.GetComponent<TweenPosition>().PlayForward();
			bottomBarTransform.GetComponent<TweenPosition>().PlayForward();
		}
	}

	/// <summary>
	/// Runs until the coroutine is stopped, e.g. by deactivating the object. It holds each name for
	/// about 1 s at full alpha, then fades out by 0.2 per frame, so 1.0 becomes 0 in 5 frames. It
	/// then shows the next name, wrapping to index 0, and fades back in by 0.2 per frame. The fades
	/// count frames, not seconds.
	/// </summary>
	IEnumerator LoopAchievements()
	{
		int currIndex = 0;
		
		float showTimer = 0.0f;

		bool fading = false;
		bool fadingOut = false;

		float alpha = 1.0f;

		while (true)
		{
			if (!fading)
			{
				showTimer += Time.deltaTime;
				if (showTimer > 1.0f)
				{
					showTimer = 0.0f;

					fading = true;
					fadingOut = true;
				}
			}
			else
			{
				if (fadingOut)
				{
					// MoveTowards lands exactly on the target, and the threshold catches float
					// drift so the frame after alpha reaches 0 changes the name.
					if (alpha > 0.01f)
					{
						alpha = Mathf.MoveTowards(alpha, 0.0f, 0.2f);
					}
					else
					{
						alpha = 0.0f;

						currIndex++;
						if (currIndex >= unlockedAchievementNames.Length)
						{
							currIndex = 0;
						}
						achievementNameLabel.text = unlockedAchievementNames[currIndex];

						fadingOut = false;
					}
				}
				else
				{
					if (alpha < 0.99f)
					{
						alpha = Mathf.MoveTowards(alpha, 1.0f, 0.2f);
					}
					else
					{
						alpha = 1.0f;

						fading = false;
					}
				}

				achievementNameLabel.alpha = alpha;
			}

			yield return null;
		}
	}
}
