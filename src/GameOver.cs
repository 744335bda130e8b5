/*
 * Builds and shows the end-of-run screen. StartGameOver handles a normal run: it advances the rate
 * counter, saves a new best distance, styles the screen and counts runs towards an ad.
 * BonusGameOver handles a bonus run and shows coins instead. Both fade out the in-game UI. They
 * then reach WaitAndShowGameOver, either directly or through ShowAd and AdFinished. That coroutine
 * fades the panel in and then triggers achievements, the ice cream van popup and the bonus glow.
 * The flags it reads are set beforehand by UnlockedAchievement, UnlockedIceCreamVan and
 * CheckBonusTokens.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour
{
	public UIPanel gameOverPanel;
	public TweenAlpha gameUIPanelTween;
	public TweenAlpha pauseBtnPaneltween;

	public UILabel endDistanceLabel;
	public GameObject newHighscoreObj;
	public UILabel coinsCollected;
	public UILabel prevHighscoreLabel;

	public GameObject removeAdsButtonObj;
	public Transform homeButton;
	public Transform fbShareButton;
	public Transform restartButton;

	public GameObject shopPanelObj;

	/// <summary>
	/// Static, so it survives scene reloads within a session. It counts runs since the last
	/// successful ad and is capped at numDeathsForAd.
	/// </summary>
	private static int deathCount;
	private GameOverFooter gameOverFooterScriptObject;

	/// <summary>
	/// Mirrors PlayerPrefs "deathCountRateSave" and is loaded from it in Start.
	/// </summary>
	public static int rateCount;
	public static int numDeathsForRate = 14;
	private int numDeathsForAd = 5;
	private UnityAdsManager ads;

	private bool unlockedIceCreamVan;
	public GameObject iceCreamVanPopupObj;

	public Color greenColour;
	public Color greenPressedColour;
	public UISprite fbShareBtnSprite;
	public GameObject confettiObj;

	//restart / bonus button stuff
	private UISprite restartButtonSprite;
	private UIButton restartButtonButton;
	public UILabel restartButtonLabel;
	public GameObject restartIconObj;
	public GameObject bonusIconObj;

	private UIScrollView shopScrollView;
	private BonusTokens bonusTokensScript;
	private bool enoughTokens;
	private bool achievementUnlocked;


	// Use this for initialization
	void Start()
	{
		// Looked up by object name, so Start fails if no object called UnityAdsManager exists in
		// the scene.
		ads = GameObject.Find("UnityAdsManager").GetComponent<UnityAdsManager>();
		rateCount = PlayerPrefs.GetInt("deathCountRateSave", 0);

		gameOverFooterScriptObject = GetComponent<GameOverFooter>();

		shopScrollView = shopPanelObj.transform.Find("Panel_ShopScrollView").GetComponent<UIScrollView>();
		bonusTokensScript = GetComponent<BonusTokens>();

		//for bonus button
		restartButtonSprite = restartButton.GetComponent<UISprite>();
		restartButtonButton = restartButton.GetComponent<UIButton>();

		SetUpGameOverButtons();
	}

	/// <summary>
	/// When offline or when ads are removed, hides the remove-ads button and spreads the other
	/// three buttons 470 units apart on one row.
	/// </summary>
	public void SetUpGameOverButtons()
	{
		if (!InternetStateManager.HaveInternetConnection() || MyUnityIAPManager.paidToRemoveAds)
		{
			removeAdsButtonObj.SetActive(false);

			homeButton.localPosition = new Vector3(-470, -211, 0);
			fbShareButton.localPosition = new Vector3(0, -211, 0);
			restartButton.localPosition = new Vector3(470, -211, 0);
		}
	}

	/// <summary>
	/// Bonus-run variant: the distance label shows coins in green and the restart label reads
	/// CONTINUE. It skips the rate counter, the high score, CheckBonusTokens and the ad, and goes
	/// straight to the panel.
	/// </summary>
	public void BonusGameOver()
	{
		endDistanceLabel.color = greenColour;
		endDistanceLabel.text = CoinManager.coinsLastPlay.ToString();
		coinsCollected.text = "COINS: +" + CoinManager.coinsLastPlay;
		prevHighscoreLabel.text = "TOTAL COINS: " + GetComponent<CoinManager>().GetNumCoins();

		//continue button
		restartButtonLabel.text = "CONTINUE";

		gameOverFooterScriptObject.updateFooter();

		gameUIPanelTween.ResetToBeginning();
		gameUIPanelTween.PlayForward();
		pauseBtnPaneltween.ResetToBeginning();
		pauseBtnPaneltween.PlayForward();

		StartCoroutine(WaitAndShowGameOver());
	}

	public void StartGameOver()
	{
		// Wraps within 1..numDeathsForRate: with 14, a stored 14 becomes 15, which is over the
		// limit, so it is saved as 1.
		rateCount++;
		if (rateCount > numDeathsForRate)
		{
			rateCount = 1;
		}
		PlayerPrefs.SetInt("deathCountRateSave", rateCount);

		int carSelected = PlayerPrefs.GetInt("SelectedCar", 0);

		int highScore = PlayerPrefs.GetInt("Highscore", 0);
		// Rounds up and then clamps: 123.2 becomes 124, and a negative distance becomes 0.
		int distanceTravelled = Mathf.CeilToInt(LevelManager.distTravelled);
		distanceTravelled = Mathf.Clamp(distanceTravelled, 0, 9999999); //making sure that no 'high and low' bug occurs when attempting to register highscore

		bool isLoggedIntoFacebook = FB.IsInitialized && FB.IsLoggedIn;

		// Submits only when online, Facebook is initialized and logged in, and a user name is
		// known. The car is identified through its name at the saved SelectedCar index.
		if (InternetStateManager.HaveInternetConnection() && isLoggedIntoFacebook && !string.IsNullOrEmpty(FacebookStuff.usersName))
		{
			GetComponent<HighscoresManager>().SubmitHighscore(AccessToken.CurrentAccessToken.UserId, FacebookStuff.usersName, distanceTravelled, CarNames.GetCarID(CarNames.carNames[carSelected]));
		}
		
		// A strictly greater distance is needed, so equalling the best is not a new record.
		// highScore was read before the save, so the label shows the old best.
		if (distanceTravelled > highScore)
		{
			PlayerPrefs.SetInt("Highscore", distanceTravelled);
			PlayerPrefs.SetString("HighscoreCar", CarNames.carNames[carSelected]);

			prevHighscoreLabel.text = "PREVIOUS BEST: " + highScore.ToString() + "m";

			newHighscoreObj.SetActive(true);

			endDistanceLabel.color = greenColour;
			fbShareBtnSprite.color = greenColour;
			UIButton fbShareBtnButton = fbShareBtnSprite.GetComponent<UIButton>();
			fbShareBtnButton.defaultColor = greenColour;
			fbShareBtnButton.hover = greenPressedColour;
			fbShareBtnButton.pressed = greenPressedColour;

			confettiObj.SetActive(true);
		}
		else
		{
			prevHighscoreLabel.text = "HIGHSCORE: " + highScore.ToString() + "m";
		}

		// Runs before the panel appears so the restart button already reads BONUS when it fades
		// in.
		CheckBonusTokens();

		endDistanceLabel.text = distanceTravelled.ToString() + "m";
		coinsCollected.text = "COINS: +" + CoinManager.coinsLastPlay;

		gameOverFooterScriptObject.updateFooter();

		gameUIPanelTween.ResetToBeginning();
		gameUIPanelTween.PlayForward();
		pauseBtnPaneltween.ResetToBeginning();
		pauseBtnPaneltween.PlayForward();

		//checking if it is time to show rate panel, and if so, resetting the counter
		if (PlayerPrefs.GetInt("deathCountRateSave", 0) > numDeathsForRate)
		{
			rateCount = 0;
			PlayerPrefs.SetInt("deathCountRateSave", 0);
		}

		// Runs 1 to 4 go straight to the panel. The 5th starts ShowAd, and the count stays at 5
		// until AdFinished(true) resets it, so each later run also starts an ad until then.
		if (!MyUnityIAPManager.paidToRemoveAds)
		{
			deathCount++;
			if (deathCount >= numDeathsForAd)
			{
				deathCount = numDeathsForAd;
				// ShowAd itself never starts WaitAndShowGameOver; AdFinished does.
				StartCoroutine(ShowAd());
			}
			else
			{
				StartCoroutine(WaitAndShowGameOver());
			}
		}
		else
		{
			StartCoroutine(WaitAndShowGameOver());
		}

		//GA events
		GoogleAnalyticsManager.LogEvent("Run_Finished", "Val_Is_Score_From_Run", distanceTravelled);
		GoogleAnalyticsManager.LogEvent("Coins_Collected_On_Run", string.Empty, CoinManager.coinsLastPlay);
	}

	/// <summary>
	/// Only switches the restart button to its green BONUS look and never switches it back.
	/// enoughTokens is kept for RestartPressed and WaitAndShowGameOver.
	/// </summary>
	private void CheckBonusTokens()
	{
		enoughTokens = bonusTokensScript.HaveEnoughTokens();
		if (enoughTokens)
		{
			restartButtonSprite.color = greenColour;
			restartButtonButton.defaultColor = greenColour;
			restartButtonButton.hover = greenPressedColour;
			restartButtonButton.pressed = greenPressedColour;

			restartButtonLabel.text = "BONUS";

			restartIconObj.SetActive(false);
			bonusIconObj.SetActive(true);
		}
	}

	public void RefreshBonusButton()
	{
		CheckBonusTokens();
		if (enoughTokens)
		{
			GetComponent<BonusLevel>().ShowBonusRadialGlow();
		}
	}

	/// <summary>
	/// The ad counter is reset only on success, but the panel is shown either way.
	/// </summary>
	public void AdFinished(bool adSuccess)
	{
		if (adSuccess)
		{
			deathCount = 0;
			Debug.Log("Death count reset = " + deathCount);
		}

		StartCoroutine(WaitAndShowGameOver());
	}

	/// <summary>
	/// Waits about 1 s of scaled time, then lerps the panel alpha from 0 to 1 over 0.2 s.
	/// </summary>
	IEnumerator WaitAndShowGameOver()
	{
		float waitTime = 1.0f;
		float waitTimer = 0.0f;

		while (waitTimer <= waitTime)
		{
			waitTimer += Time.deltaTime;
			yield return null;
		}

		float tweenTime = 0.2f;
		float tweenTimer = 0.0f;

		gameOverPanel.gameObject.SetActive(true);
		gameOverPanel.alpha = 0;

		//only show prize wheel after gameover screen is shown if there isn't any achievements popped up
		if (!achievementUnlocked)
		{
			GetComponent<PrizeWheel>().ShowPrizeWheelIfEarned();
		}

		while (tweenTimer <= tweenTime)
		{
			gameOverPanel.alpha = Mathf.Lerp(0.0f, 1.0f, tweenTimer / tweenTime);
			tweenTimer += Time.deltaTime;
			yield return null;
		}

		// The last loop frame can stop just below 1, so full opacity is forced here.
		gameOverPanel.alpha = 1;

		// Does nothing unless GameOverFooter.AchievementsUnlocked ran first.
		gameOverFooterScriptObject.ShowAchievements();

		//putting these popups here so that they come after the game over has been shown
		if (unlockedIceCreamVan)
		{
			iceCreamVanPopupObj.SetActive(true);
		}

		// With an achievement pending, the footer shows this glow after its icon tween instead.
		if (enoughTokens && !achievementUnlocked)
		{
			GetComponent<BonusLevel>().ShowBonusRadialGlow();
		}
	}

	public void UnlockedAchievement()
	{
		achievementUnlocked = true;
	}

	public void UnlockedIceCreamVan()
	{
		unlockedIceCreamVan = true;
	}

	/// <summary>
	/// Waits 0.4 s and then 1 s, about 1.4 s of scaled time in all, before requesting the ad.
	/// </summary>
	IEnumerator ShowAd()
	{
		float waitTime = 0.4f;
		float waitTimer = 0.0f;

		while (waitTimer <= waitTime)
		{
			waitTimer += Time.deltaTime;
			yield return null;
		}

		waitTime = 1.0f;
		waitTimer = 0.0f;

		while (waitTimer <= waitTime)
		{
			waitTimer += Time.deltaTime;
			yield return null;
		}

		ads.ShowAd(false);
	}

	public void HomePressed()
	{
		GoogleAnalyticsManager.LogButtonPress("Go_Home_Game_Over");
		// Time scale is reset before the scene load so the menu does not start paused.
		GetComponent<Pause>().ResetTimeScale();

		// The bonus flag is cleared so home starts no bonus run.
		BonusLevel.doBonusLevel = false;
		SceneManager.LoadScene((int)Levels.MainMenu);
	}

	public void RestartPressed()
	{
		//if bonus level is enough, then set the static in bonus that we are going into bonus level
		BonusLevel.doBonusLevel = enoughTokens;

		GoogleAnalyticsManager.LogButtonPress("Restart_Game_Over");
		GetComponent<Pause>().ResetTimeScale();
		SceneManager.LoadScene((int)Levels.Game);
	}

	public void NoAdsPressed()
	{
		shopPanelObj.SetActive(true);
		// The scroll view is reset so the shop opens at its start position.
		shopScrollView.ResetPosition();
	}
}
