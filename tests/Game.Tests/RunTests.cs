/*
 * Drives the game through a Session by sending it text commands (load a scene, send a message to a
 * named object, wait some seconds, press a key), then checks named objects, PlayerPrefs values and
 * static fields of the game's classes. Most tests set PlayerPrefs before `load 2` so that the
 * screen starts from those values. PlayRun then starts a run from the power-ups screen, ends it
 * with GameOver and waits until the game over panel is up. Active and the Look helpers Text and
 * Get find objects by name. Each test body returns at once when Fresh.Run reports true, and it
 * disposes its Session when it ends.
 */
using Example;
using Facebook.Unity;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using static Look;

/// <summary>A run from the power-ups screen after `load 2` to its end: game over screen, stats and
/// achievements, prize wheel, back key, sounds and analytics.</summary>
public class RunTests
{
	/// <summary>
	/// Finds the named object, hidden ones included, since the asserts also check panels that are
	/// off. It then reports whether the object and all its parents are active, so a hidden parent
	/// gives false.
	/// </summary>
	static bool Active(string name) { return Session.FindAny(name).activeInHierarchy; }

	/// <summary>Plays from the power-ups screen (help screen off) for some seconds, then the car
	/// crashes as it would, and waits for the game over screen.</summary>
	static void PlayRun(Session game, float seconds)
	{
		// With ShowHelp at 0, PlayPressed starts the run at once. With help on, the first test
		// shows that PlayPressed opens startHelpPanelObj and leaves GameManager.playing false
		// until ReadyPressed.
		PlayerPrefs.SetInt("ShowHelp", 0);
		game.Run("wait 0.1");  // the screen has started
		game.Run("send Scripts PlayPressed");
		// The invariant culture keeps the decimal point, so 0.2f is sent as "wait 0.2" and not
		// "wait 0,2" under a comma locale.
		game.Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
		game.Run("send Scripts GameOver");
		// The game over panel is still hidden right after GameOver and appears after 1.3 s, so
		// callers can assert on it as soon as this returns.
		game.Run("wait 1.3");
	}

	[Fact]
	public void PowerupsToggleBuyAndPlaySpendsTheOnesLeftOn()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// There are two shields and one magnet but no boosts. The boost row therefore shows
			// Buy, and pressing it opens the buy options instead of toggling.
			PlayerPrefs.SetInt("NumberOfShields", 2);
			PlayerPrefs.SetInt("NumberOfMagnets", 1);
			PlayerPrefs.SetInt("Coins", 150);
			game.Run("load 2");
			Assert.True(Active("powerupsContentObject"));
			Assert.Equal("2", Text("Powerup_SHIELD/Label_Count"));
			Assert.Equal("OFF", Text("Powerup_SHIELD/Label_OnOff"));
			Assert.True(Active("Powerup_BOOST/Buy"));
			// Rows with stock toggle on each press: shields go ON, while magnets go ON and then
			// back OFF.
			game.Run("send Scripts ShieldsPressed");
			game.Run("send Scripts MagnetsPressed");
			game.Run("send Scripts MagnetsPressed");
			Assert.Equal("ON", Text("Powerup_SHIELD/Label_OnOff"));
			Assert.Equal("OFF", Text("Powerup_MAGNET/Label_OnOff"));

			game.Run("send Scripts BoostsPressed");
			Assert.True(Active("BuyOptions_BOOST"));
			Assert.False(Active("powerupsHomeObj"));
			// The arguments are price, then quantity. 150 - 100 leaves 50 coins and 5 boosts, and
			// the purchase also switches boosts ON and returns to the home view.
			game.Run("send Scripts PurchaseButtonPressed 100 5");  // a buy option's button
			Assert.Equal("ARE YOU SURE YOU WANT TO BUY\n5 BOOSTS?", Text("purchaseConfirmLabel"));
			game.Run("send Scripts PurchaseYesPressed");
			Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
			Assert.Equal(5, PlayerPrefs.GetInt("NumberOfBoosts"));
			Assert.Equal("5", Text("Powerup_BOOST/Label_Count"));
			Assert.Equal("ON", Text("Powerup_BOOST/Label_OnOff"));
			Assert.True(Active("powerupsHomeObj"));
			Assert.False(Active("BuyOptions_BOOST"));

			// Play spends one of each power-up that is ON: shields go from 2 to 1 and boosts from
			// 5 to 4, while magnets stay at 1 because they are OFF. PowerupsUsed counts the two
			// that were spent.
			game.Run("send Scripts PlayPressed");
			Assert.Equal(1, PlayerPrefs.GetInt("NumberOfShields"));
			Assert.Equal(4, PlayerPrefs.GetInt("NumberOfBoosts"));
			Assert.Equal(1, PlayerPrefs.GetInt("NumberOfMagnets"));
			Assert.True(CarScript.usingShieldPwrUp && CarScript.usingBoostPwrUp && !CarScript.usingMagnetPwrUp);
			Assert.Equal(2, PlayerPrefs.GetInt("PowerupsUsed"));
			Assert.False(Active("powerupsPanelObj"));
			// ShowHelp was never set to 0 here, so the help panel opens and the run waits for
			// ReadyPressed.
			Assert.True(Active("startHelpPanelObj"));
			Assert.False(GameManager.playing);
			game.Run("send startHelpPanelObj ToggleDontShowBox");
			Assert.Equal(0, PlayerPrefs.GetInt("ShowHelp"));
			Assert.True(Active("startHelpPanelObj/Tick"));
			game.Run("send Scripts ReadyPressed");
			Assert.True(GameManager.playing);
			game.Run("wait 0.5");
			// Half a second after Ready, the help panel has faded to zero alpha.
			Assert.Equal(0f, Get<UIPanel>("startHelpPanelObj").alpha);
		}
	}

	[Fact]
	public void TooFewCoinsShowThePanelAndTheBundleGivesTenOfEach()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// The player is one coin short of the 400 price used below and has no shields, so
			// ShieldsPressed opens the shield buy options.
			PlayerPrefs.SetInt("Coins", 399);
			game.Run("load 2");
			game.Run("send Scripts ShieldsPressed");
			// Because 399 < 400, the not-enough-coins panel opens in place of the confirm panel.
			// Its label names the quantity and uses the singular SHIELD for 1.
			game.Run("send Scripts PurchaseButtonPressed 400 1");
			Assert.True(Active("notEnoughCoinsPanelObj"));
			Assert.Equal("NOT ENOUGH COINS TO BUY\n1 SHIELD", Text("notEnoughCoinsLabel"));
			game.Run("send Scripts NotEnoughCoinsBuyPressed");
			Assert.True(Active("Panel_Shop"));
			game.Run("send Scripts NotEnoughCoinsOKPressed");
			Assert.False(Active("notEnoughCoinsPanelObj"));
			game.Run("send Scripts BackPressed");
			Assert.True(Active("powerupsHomeObj"));

			// The bundle is refused at 399 coins and accepted at 400, which leaves 0. It adds ten
			// of each power-up and switches all three ON.
			game.Run("send Scripts BuyBundlePressed");
			Assert.Equal("NOT ENOUGH COINS TO BUY\nTHE POWERUP BUNDLE", Text("notEnoughCoinsLabel"));
			Assert.False(Active("purchaseConfirmPanelObj"));
			PlayerPrefs.SetInt("Coins", 400);
			game.Run("send Scripts BuyBundlePressed");
			Assert.True(Active("purchaseConfirmPanelObj"));
			game.Run("send Scripts PurchaseYesPressed");
			Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
			foreach (string name in new[] { "SHIELD", "BOOST", "MAGNET" })
			{
				Assert.Equal("10", Text("Powerup_" + name + "/Label_Count"));
				Assert.Equal("ON", Text("Powerup_" + name + "/Label_OnOff"));
			}
			Assert.Equal(10, PlayerPrefs.GetInt("NumberOfMagnets"));
			Assert.False(Active("purchaseConfirmPanelObj"));
		}
	}

	[Theory]
	[InlineData("rateNoPressed", 1, 14)]
	[InlineData("rateLaterPressed", 0, 0)]
	[InlineData("rateYesPressed", 1, 14)]
	public void RatePromptShowsOnTheRunCountAndTakesItsAnswer(string answer, int never, int countSaved)
	{
		if (Fresh.Run(this, new object[] { answer, never, countSaved })) return;
		using (Session game = new Session())
		{
			// A saved count of 14 makes `load 2` show the rate prompt in place of the power-ups.
			PlayerPrefs.SetInt("deathCountRateSave", 14);
			game.Run("load 2");
			Assert.True(Active("rateContentObject"));
			Assert.False(Active("powerupsContentObject"));
			game.Run("send Scripts " + answer);
			Assert.False(Active("rateContentObject"));
			Assert.True(Active("powerupsContentObject"));
			// Per the InlineData rows, No and Yes both set rateNever to 1 and keep the count at
			// 14. Later leaves rateNever at 0 and resets the count to 0.
			Assert.Equal(never, PlayerPrefs.GetInt("rateNever"));
			Assert.Equal(countSaved, PlayerPrefs.GetInt("deathCountRateSave"));
		}
	}

	[Fact]
	public void RunGrowsTheDistanceUntilGameOverSavesAndShowsTheScreen()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			PlayerPrefs.SetInt("ShowHelp", 0);
			game.Run("load 2");
			game.Run("send Scripts PlayPressed");
			Assert.True(GameManager.playing);
			game.Run("wait 1");
			// The run moves at about 8 m per second at first, so one second lands between 7.5 and
			// 8.5.
			Assert.InRange(LevelManager.distTravelled, 7.5f, 8.5f);
			game.Run("send Scripts SetPaused true");
			float paused = LevelManager.distTravelled;
			game.Run("wait 1");
			// While paused, the distance does not move at all.
			Assert.Equal(paused, LevelManager.distTravelled);
			game.Run("send Scripts SetPaused false");
			game.Run("send Scripts TokenCollected");
			game.Run("wait 1");
			// Two playing seconds, rounded up the way GameOver rounds, give 16 to 18.
			int dist = Mathf.CeilToInt(LevelManager.distTravelled);
			Assert.InRange(dist, 16, 18);

			game.Run("send Scripts GameOver");
			Assert.False(GameManager.playing);
			Assert.Equal(0f, LevelManager.moveSpeed);
			// GameOver saves the token picked up, counts the play, adds the distance to
			// PrizeWheelDist and counts one death toward the rate prompt.
			Assert.Equal(1, PlayerPrefs.GetInt("BonusTokens"));
			Assert.Equal(1, PlayerPrefs.GetInt("NumberOfPlays"));
			Assert.Equal(dist, PlayerPrefs.GetInt("PrizeWheelDist"));
			// The label shows the metres left to 150; for a dist of 17 it reads 133m.
			Assert.Equal("NEXT FREE GIFT: " + (150 - dist) + "m", Text("nextPrizeWheelDistLabel"));
			Assert.Equal(1, PlayerPrefs.GetInt("deathCountRateSave"));
			Assert.False(Active("gameOverPanel"));
			game.Run("wait 1.3");
			Assert.True(Active("gameOverPanel"));
			Assert.Equal(1f, Get<UIPanel>("gameOverPanel").alpha);
			Assert.Equal(dist + "m", Text("endDistanceLabel"));
			// With less than 150 m saved, the wheel stays hidden.
			Assert.False(Active("prizeWheelParentObj"));
		}
	}

	[Theory]
	[InlineData(2f, 52f, true)]
	[InlineData(0f, 63f, false)]
	public void FiveHundredMetresWithinAMinuteUnlocksItsAchievement(float tilt, float seconds, bool unlocked)
	{
		if (Fresh.Run(this, new object[] { tilt, seconds, unlocked })) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			// The tilt raises the speed change. At 2, the run reaches 500–530 m in 52 s and
			// unlocks the achievement. At 0 it needs 63 s for the same range, which is past the
			// minute, so it stays locked.
			game.Run("send Scripts SetTiltSpeedChange " + tilt);  // as the car does
			PlayRun(game, seconds);
			Assert.InRange(LevelManager.distTravelled, 500f, 530f);
			Assert.Equal(unlocked, Achievements.nonVals[Achievements.NonValAchievements.fiveHundredIn60].IsUnlocked());
		}
	}

	[Fact]
	public void NewBestIsSavedWithItsCarAndSubmittedWhenLoggedIn()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("send Scripts FBLoginPressed");  // the main menu's settings
			game.Run("wait 0.1");
			Assert.Equal("PLAYER", FacebookStuff.usersName);
			PlayerPrefs.SetInt("Highscore", 10);
			PlayerPrefs.SetInt("SelectedCar", 1);
			game.Run("load 2");
			// Two seconds give 17 m, which beats the saved 10. The label therefore shows the
			// previous best, and the selected car index 1 is saved as TRACTOR.
			PlayRun(game, 2f);
			Assert.Equal("17m", Text("endDistanceLabel"));
			Assert.Equal("PREVIOUS BEST: 10m", Text("prevHighscoreLabel"));
			Assert.Equal(17, PlayerPrefs.GetInt("Highscore"));
			Assert.Equal("TRACTOR", PlayerPrefs.GetString("HighscoreCar"));
			Assert.True(Active("newHighscoreObj"));
			Assert.True(Active("confettiObj"));

			game.Run("send Scripts ShowScoresPressed");
			game.Run("wait 0.1");
			Assert.True(Active("scoresmenuPanelObj"));
			Transform grid = Session.FindAny("globalScoresGrid").transform;
			// The global list holds only this player's new score, under the name the login set.
			Assert.Equal(1, grid.childCount);
			Assert.Equal("17m", grid.GetChild(0).Find("Label_Score").GetComponent<UILabel>().text);
			Assert.Equal("PLAYER", grid.GetChild(0).Find("Label_Name").GetComponent<UILabel>().text);
			game.Run("send Scripts ScoresBackPressed");
			Assert.False(Active("scoresmenuPanelObj"));
		}
	}

	[Theory]
	[InlineData("offline")]
	[InlineData("guest")]
	[InlineData("nameless")]
	public void ScoreStaysLocalWithoutAConnectionLoginOrName(string who)
	{
		if (Fresh.Run(this, new object[] { who })) return;
		using (Session game = new Session())
		{
			// In the offline case the player logs in and then loses the network after the scene
			// loads. A guest never logs in. Nameless logs in through FB directly with null
			// arguments and never goes through FBLoginPressed.
			if (who == "offline") game.Run("send Scripts FBLoginPressed");
			if (who == "nameless") FB.LogInWithReadPermissions(null, null);
			PlayerPrefs.SetInt("Highscore", 20);
			game.Run("load 2");
			if (who == "offline") Application.internetReachability = NetworkReachability.NotReachable;
			PlayRun(game, 2f);
			// The 17 m run stays below the saved 20, so the label reads HIGHSCORE rather than
			// PREVIOUS BEST and no new best shows.
			Assert.Equal("HIGHSCORE: 20m", Text("prevHighscoreLabel"));
			Assert.False(Active("newHighscoreObj"));
			Assert.Equal(20, PlayerPrefs.GetInt("Highscore"));
			// The network is back before the scores screen opens, so the empty grid holds in the
			// offline case as well.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			game.Run("send Scripts ShowScoresPressed");
			Assert.Equal(0, Session.FindAny("globalScoresGrid").transform.childCount);
		}
	}

	[Theory]
	[InlineData(12.1f, "13m")]
	[InlineData(-5f, "0m")]
	[InlineData(12345678f, "9999999m")]
	public void GameOverRoundsTheDistanceUpAndClampsIt(float travelled, string shown)
	{
		if (Fresh.Run(this, new object[] { travelled, shown })) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			// The distance is written straight to the static before GameOver: 12.1 rounds up to
			// 13, -5 becomes 0, and 12345678 is capped at 9999999. The saved highscore matches the
			// label.
			LevelManager.distTravelled = travelled;
			game.Run("send Scripts GameOver");
			game.Run("wait 1.3");
			Assert.Equal(shown, Text("endDistanceLabel"));
			Assert.Equal(shown, PlayerPrefs.GetInt("Highscore") + "m");
			// The 1000 m achievement unlocks only in the large case, the one row above 1000.
			Assert.Equal(travelled > 1000, Achievements.nonVals[Achievements.NonValAchievements.highscoreOf1000].IsUnlocked());
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AnAdPlaysEveryFifthRunUnlessAdsWereRemoved(bool removed)
	{
		if (Fresh.Run(this, new object[] { removed })) return;
		using (Session game = new Session())
		{
			// Completing the purchase of no_ads_ID before any run marks ads as removed for the
			// whole series.
			if (removed) SoomlaStore.CompletePurchaseForTest("no_ads_ID");
			PlayerPrefs.SetInt("deathCountRateSave", 12);
			game.Run("load 2");
			// Four runs end with the panel showing straight away, and each restart goes back into
			// the game scene with the panel hidden. Together with the single ad counted later,
			// this means none of them played an ad.
			for (int run = 1; run < 5; run++)
			{
				PlayRun(game, 0.2f);
				Assert.True(Active("gameOverPanel"));
				game.Run("send Scripts RestartPressed");
				Assert.Equal((int)Levels.Game, SceneManager.GetActiveScene().buildIndex);
				Assert.False(Active("gameOverPanel"));
			}
			// The fifth run is the one with an ad. Without no-ads, the panel waits, the ad is
			// counted once after 0.4 s, and the panel shows 2.2 s later with the time scale back
			// at 1.
			PlayRun(game, 0.2f);
			Assert.NotEqual(removed, Active("removeAdsButtonObj"));
			Assert.Equal(3, PlayerPrefs.GetInt("deathCountRateSave"));  // 13, 14, then 1 to 3
			Assert.Equal(removed, Active("gameOverPanel"));
			game.Run("wait 0.4");
			Assert.Equal(removed ? 0 : 1, Advertisement.shown);
			game.Run("wait 2.2");
			Assert.True(Active("gameOverPanel"));
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void ThreeTokensTurnRestartIntoBonusAndTheButtonsOpenTheirScreens()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// Three saved tokens turn the restart button into BONUS with the bonus icon.
			PlayerPrefs.SetInt("BonusTokens", 3);
			game.Run("load 2");
			PlayRun(game, 0.2f);
			Assert.Equal("BONUS", Text("restartButtonLabel"));
			Assert.True(Active("bonusIconObj"));
			Assert.False(Active("restartIconObj"));
			// The tip shown in the footer is one of GameOverFooter's tips.
			Assert.Contains(Text("tipDisplayed"), Get<GameOverFooter>("Scripts").tips);
			game.Run("send Scripts NoAdsPressed");
			Assert.True(Active("Panel_Shop"));
			game.Run("send Scripts ShowStatsPressed");
			Assert.True(Active("statsMenuPanelObj"));
			game.Run("send Scripts StatsBackPressed");
			Assert.False(Active("statsMenuPanelObj"));

			// Restart with three tokens loads the game scene as a bonus level. The home button
			// then returns to the main menu and clears doBonusLevel.
			game.Run("send Scripts RestartPressed");
			Assert.Equal((int)Levels.Game, SceneManager.GetActiveScene().buildIndex);
			Assert.True(BonusLevel.playingBonusLevel);
			game.Run("send Scripts GameOver.HomePressed");
			Assert.Equal((int)Levels.MainMenu, SceneManager.GetActiveScene().buildIndex);
			Assert.False(BonusLevel.doBonusLevel);
		}
	}

	[Fact]
	public void RunStatsAddToLifetimeTotalsAveragesFavouriteCarAndDeathCause()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// Before the run: four plays averaging 20, 100 m in total, and cars 0 and 2 each used
			// three times, with car 2 selected.
			PlayerPrefs.SetInt("NumberOfPlays", 4);
			PlayerPrefs.SetFloat("AverageSpeed", 20f);
			PlayerPrefs.SetInt("TotalDist", 100);
			PlayerPrefs.SetInt("TimesUsedCar0", 3);
			PlayerPrefs.SetInt("TimesUsedCar2", 3);
			PlayerPrefs.SetInt("SelectedCar", 2);
			game.Run("load 2");
			PlayerPrefs.SetInt("ShowHelp", 0);
			game.Run("send Scripts PlayPressed");
			// what the car reports during the run
			game.Run("send StatsManager SetDistTravelledStats 300 120");
			game.Run("send StatsManager SetAverageSpeed 30");
			game.Run("send StatsManager CoinCollected");
			game.Run("send StatsManager KilledByWater");
			game.Run("send Scripts GameOver");
			// The total is 100 + 300 ground + 120 air = 520. The average counts the new 30 as the
			// fifth play: (20 × 4 + 30) / 5 = 22.
			Assert.Equal(5, PlayerPrefs.GetInt("NumberOfPlays"));
			Assert.Equal(520, PlayerPrefs.GetInt("TotalDist"));
			Assert.Equal(300, PlayerPrefs.GetInt("GroundDist"));
			Assert.Equal(120, PlayerPrefs.GetInt("AirDist"));
			Assert.Equal(1, PlayerPrefs.GetInt("CoinsCollected"));
			Assert.Equal(22f, PlayerPrefs.GetFloat("AverageSpeed"), 3);
			Assert.Equal(4, PlayerPrefs.GetInt("TimesUsedCar2"));
			// Car 2 now has 4 uses to car 0's 3, so it becomes the favourite. Only the water death
			// is counted, so SeagullDeaths stays 0.
			Assert.Equal(2, PlayerPrefs.GetInt("IndexOfFavCar"));
			Assert.Equal(1, PlayerPrefs.GetInt("WaterDeaths"));
			Assert.Equal(0, PlayerPrefs.GetInt("SeagullDeaths"));
		}
	}

	[Fact]
	public void AMetAchievementUnlocksOnceWithItsPopupRewardsAndThenTheWheel()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// One bounce takes the count from 99 to 100, and 149 m plus the run's few metres
			// passes 150, so this one run earns both the achievement and the wheel.
			PlayerPrefs.SetInt("CloudsBounced", 99);
			PlayerPrefs.SetInt("PrizeWheelDist", 149);
			game.Run("load 2");
			game.Run("send StatsManager BouncedOnCloud");
			PlayRun(game, 0.5f);
			// The reward adds two shields and two magnets to an empty stock.
			Assert.Equal(1, PlayerPrefs.GetInt("100CloudBounces"));
			Assert.Equal(2, PlayerPrefs.GetInt("NumberOfShields"));
			Assert.Equal(2, PlayerPrefs.GetInt("NumberOfMagnets"));
			Assert.True(Active("gameOverPanel"));
			// The wheel waits behind the achievement popup, which shows its symbol first and its
			// text 0.6 s later.
			Assert.False(Active("prizeWheelParentObj"));
			Assert.True(Active("achievementSymbolObj"));
			Assert.False(Active("textObjectsParent"));
			game.Run("wait 0.6");
			Assert.Equal("ACHIEVEMENT\nUNLOCKED!", Text("achievementPopupTitleLabel"));
			Assert.Equal("2", Text("shieldRewardsLabel"));
			Assert.True(Active("textObjectsParent"));

			// Continue hides the text. After 0.6 s the white overlay is gone and the achievement
			// name shows, and only then does the wheel appear.
			game.Run("send Scripts AchievementContinuePressed");
			Assert.False(Active("textObjectsParent"));
			game.Run("wait 0.6");
			Assert.False(Active("whiteOverlayObj"));
			Assert.Equal("100 CLOUD BOUNCES", Text("achievementNameLabel"));
			Assert.True(Active("achievementNameLabel"));
			Assert.True(Active("prizeWheelParentObj"));

			game.Run("send Scripts RestartPressed");
			PlayRun(game, 0.2f);
			// A second run pays nothing more: shields stay at 2 and no symbol shows.
			Assert.Equal(2, PlayerPrefs.GetInt("NumberOfShields"));
			Assert.False(Active("achievementSymbolObj"));
		}
	}

	[Fact]
	public void UnlockingTheLastAchievementGivesTheIceCreamVan()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// Every achievement from index 1 on is marked unlocked before the run. With
			// CloudsBounced at 100, the run ends with the van bought and its popup showing.
			for (int i = 1; i < Achievements.achievements.Length; i++) Achievements.achievements[i].SetUnlocked();
			PlayerPrefs.SetInt("CloudsBounced", 100);
			game.Run("load 2");
			PlayRun(game, 0.2f);
			Assert.Equal(1, PlayerPrefs.GetInt("Car_Ice-cream_Van_Purchased"));
			Assert.True(Active("iceCreamVanPopupObj"));
		}
	}

	/// <summary>Earns the wheel with the last run and presses its tick.</summary>
	static PrizeWheel EarnWheelAndAsk(Session game)
	{
		// With 150 m already saved, even a zero-second run earns the wheel, and showing the wheel
		// resets the saved count to 0.
		PlayerPrefs.SetInt("PrizeWheelDist", 150);
		game.Run("load 2");
		PlayRun(game, 0f);
		Assert.True(Active("prizeWheelParentObj"));
		Assert.Equal(0, PlayerPrefs.GetInt("PrizeWheelDist"));
		// The tick asks for a reward ad. The returned PrizeWheel gives the wheel tests its
		// transform, colours and speed.
		game.Run("send Scripts DoUseWheelPressed");
		return Get<PrizeWheel>("Scripts");
	}

	[Fact]
	public void WheelSpinsAfterARewardAdEasesOutOnStopAndPaysAPrize()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			PrizeWheel wheel = EarnWheelAndAsk(game);
			// One ad played for the tick. After 1.1 s the spin screen replaces the first screen,
			// and the stop button appears 1.6 s after that.
			Assert.Equal(1, Advertisement.shown);
			game.Run("wait 1.1");
			Assert.True(Active("screen2Parent"));
			Assert.False(Active("screen1Parent"));
			game.Run("wait 1.6");
			Assert.True(Active("screen2StopButtonObj"));
			game.Run("send Scripts StopPressed");
			Assert.False(Active("screen2StopButtonObj"));
			float z = wheel.wheelTransform.eulerAngles.z;
			game.Run("wait 0.5");
			// Half a second after Stop the angle has still changed, so Stop eases the wheel out
			// rather than halting it.
			Assert.NotEqual(z, wheel.wheelTransform.eulerAngles.z);
			game.Run("wait 3.5");
			Assert.True(Active("screen3Parent"));
			Assert.StartsWith("YOU'VE WON\n", Text("screen3WonLabel"));
			// Exactly one segment turns green: the one that was won.
			Assert.Single(wheel.segmentTextures, s => s.color == wheel.greenColour);
		}
	}

	[Theory]
	[InlineData(10f, 0, "A MAGNET\nPOWERUP", "NumberOfMagnets", 1)]
	[InlineData(45f, 1, "20 COINS", "Coins", 20)]
	[InlineData(90f, 2, "A BOOST,\nMAGNET\n& SHIELD", "NumberOfShields", 1)]
	[InlineData(135f, 3, "40 COINS", "Coins", 40)]
	[InlineData(170f, 4, "A BOOST\nPOWERUP", "NumberOfBoosts", 1)]
	[InlineData(-170f, 4, "A BOOST\nPOWERUP", "NumberOfBoosts", 1)]
	[InlineData(-135f, 5, "60 COINS", "Coins", 60)]
	[InlineData(-90f, 6, "A SHIELD\nPOWERUP", "NumberOfShields", 1)]
	[InlineData(-45f, 7, "A BONUS\nTOKEN", "BonusTokens", 3)]
	[InlineData(-10f, 0, "A MAGNET\nPOWERUP", "NumberOfMagnets", 1)]
	public void ThePrizeFollowsTheWheelsFinalAngle(float z, int segment, string prize, string key, int saved)
	{
		if (Fresh.Run(this, new object[] { z, segment, prize, key, saved })) return;
		using (Session game = new Session())
		{
			PlayerPrefs.SetInt("BonusTokens", 2);
			PrizeWheel wheel = EarnWheelAndAsk(game);
			// With no spin speed, the wheel keeps the angle it is given below.
			wheel.topSpinSpeed = 0f;  // the wheel stays where it is put
			// Segments are 45° apart, with segment 0 around 0°. So 45 gives 1, 135 gives 3, both
			// ±170 give 4, -135 (that is 225) gives 5 and -45 (315) gives 7.
			wheel.wheelTransform.rotation = Quaternion.Euler(0, 0, z);
			game.Run("wait 2.7");
			game.Run("send Scripts StopPressed");
			game.Run("wait 3.5");
			Assert.Equal("YOU'VE WON\n" + prize + "!", Text("screen3WonLabel"));
			Assert.Equal(wheel.greenColour, wheel.segmentTextures[segment].color);
			Assert.Equal(saved, PlayerPrefs.GetInt(key));
			// Two saved tokens plus the one won make three, so only segment 7 turns restart into
			// BONUS. Coin prizes start from 0 coins.
			Assert.Equal(segment == 7, Text("restartButtonLabel") == "BONUS");
		}
	}

	[Theory]
	[InlineData("failed")]
	[InlineData("not ready")]
	[InlineData("offline")]
	public void AFailedRewardAdLetsThePlayerAskAgain(string failure)
	{
		if (Fresh.Run(this, new object[] { failure })) return;
		using (Session game = new Session())
		{
			// The ad fails in all three cases. "not ready" also reports the ad as unavailable, and
			// "offline" also drops the network.
			Advertisement.result = ShowResult.Failed;
			Advertisement.ready = failure != "not ready";
			if (failure == "offline") Application.internetReachability = NetworkReachability.NotReachable;
			EarnWheelAndAsk(game);
			game.Run("wait 1.2");
			Assert.False(Active("screen2Parent"));
			// The spin screen never opens, and only the offline case shows the no-internet popup.
			Assert.Equal(failure == "offline", Active("Panel_NoInternetPopUp"));
			Advertisement.result = ShowResult.Finished;
			Advertisement.ready = true;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			int shown = Advertisement.shown;
			// With ads and the network restored, a second tick plays one more ad and opens the
			// spin screen.
			game.Run("send Scripts DoUseWheelPressed");
			Assert.Equal(shown + 1, Advertisement.shown);
			game.Run("wait 1.1");
			Assert.True(Active("screen2Parent"));
		}
	}

	[Fact]
	public void BackKeyAsksToQuitAndPausesTheRun()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("key Escape");  // the main menu has no run to pause
			Assert.True(Active("quitBoxObj"));
			Assert.False(Pause.paused);
			game.Run("send Scripts NoPressed");
			Assert.False(Active("quitBoxObj"));

			PlayerPrefs.SetInt("ShowHelp", 0);
			game.Run("load 2");
			game.Run("send Scripts SetPaused true");  // the pause button
			game.Run("key Escape");
			// No only undoes a pause that Escape made, so a run paused by the button stays paused.
			game.Run("send Scripts NoPressed");
			Assert.True(Pause.paused);
			game.Run("send Scripts SetPaused false");
			game.Run("send Scripts PlayPressed");
			game.Run("key Escape");
			Assert.True(Active("quitBoxObj"));
			Assert.True(Pause.paused);
			// Escape during a run pauses it with a time scale of 0, so the distance holds still.
			// No resumes the run and the distance grows again.
			Assert.Equal(0f, Time.timeScale);
			float dist = LevelManager.distTravelled;
			game.Run("wait 0.5");
			Assert.Equal(dist, LevelManager.distTravelled);
			game.Run("send Scripts NoPressed");
			Assert.False(Active("quitBoxObj"));
			Assert.False(Pause.paused);
			game.Run("wait 0.5");
			Assert.True(LevelManager.distTravelled > dist);
			game.Run("key Escape");
			game.Run("send Scripts YesPressed");
			// Yes asks the engine host to quit.
			Assert.True(EngineHost.quitRequested);
		}
	}

	[Fact]
	public void SoundToggleAndPauseQuietenTheGameAndButtonsClick()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("send Button_Click OnClick");
			// One click plays the button sound exactly once.
			Assert.Equal(1, Get<AudioSource>("ButtonSoundManager").playCount);
			PlayerPrefs.SetInt("SoundOn", 0);
			game.Run("load 2");
			// SoundOn saved as 0 before loading starts the scene muted, with the off sprite
			// showing. Each toggle flips the volume, the saved value and the sprites.
			Assert.Equal(0f, AudioListener.volume);
			Assert.True(Active("soundOffSprite"));
			game.Run("send Sounds ToggleSound");
			Assert.Equal(1f, AudioListener.volume);
			Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
			Assert.True(Active("soundOnSprite"));
			Assert.False(Active("soundOffSprite"));
			game.Run("send Sounds ToggleSound");
			Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
			Assert.Equal(0f, AudioListener.volume);

			AudioSource music = Get<AudioSource>("musicObj");
			Assert.True(music.gameObject.activeSelf);
			game.Run("send Scripts SetPaused true");
			// Pausing halves the music from 0.8 to 0.4 and mutes the coin sound, and resuming
			// restores both.
			Assert.Equal(0.4f, music.volume, 3);
			Assert.True(Get<AudioSource>("Sounds/coinCollectAudio").mute);
			game.Run("send Scripts SetPaused false");
			Assert.Equal(0.8f, music.volume, 3);
			Assert.False(Get<AudioSource>("Sounds/coinCollectAudio").mute);
		}
	}

	[Fact]
	public void AnalyticsGetEventsScreensButtonPressesAndFocus()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			System.Collections.Generic.List<string> hits = Get<GoogleAnalyticsV3>("GAv3").hits;
			// The start event sent on focus carries a value of 0.
			Assert.Contains("GA event: Game_Event/App_Start/App_Got_Focus/0", hits);
			game.Run("wait 61");
			EngineHost.Broadcast("OnApplicationFocus", false);
			// After 61 s, losing focus logs the exit event with a value of 1.
			Assert.Equal("GA event: Game_Event/App_Exit/App_Lost_Focus/1", hits[hits.Count - 1]);
			game.Run("load 2");
			Assert.Contains("GA screen: Powerups", hits);
			game.Run("send Scripts ShieldsPressed");
			// With no shields, the press opens the shield buy menu, which logs its screen. The
			// coins button then logs an event whose label part is empty.
			Assert.Equal("GA screen: Shield_Buy_Menu", hits[hits.Count - 1]);
			game.Run("send Scripts BuyMoreCoinsPressed");
			Assert.Equal("GA event: Button_Press/Buy_More_Coins_Shield//0", hits[hits.Count - 1]);
			game.Run("send Scripts PlayPressed");
			// Play logs the shield state as Off, since shields were never switched on.
			Assert.Contains("GA event: Game_Event/Shield_Use_State/Off/0", hits);
		}
	}
}
