/*
 * Checks the main menu's screens through a Session: garage purchases and locks, car upgrades and
 * paint, the spinning car, garage preview renders, settings toggles and their analytics hits,
 * Facebook buttons, the statistics and achievements windows, tabbed menus and the social tab.
 * Saved settings are written with PlayerPrefs before a Session starts, so the menu reads them when
 * it starts, and are read back with the session's "pref" command, which answers "Key = value" or
 * "(not set)". Garage sets the coins and opens the garage through takeGarageScreenshots. Each test
 * runs once in a fresh load through Fresh.Run, and theories pass their arguments on.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Look;

public class MainMenuTests
{
	/// <summary>
	/// The colours that mark something new or switched on (green) and new achievements already
	/// viewed (orange).
	/// </summary>
	static readonly Color green = new Color(0.2f, 0.8f, 0.2f), orange = new Color(1f, 0.6f, 0f);

	static bool Active(string name) { return Session.FindAny(name).activeSelf; }
	static float Alpha(string name) { return Get<UIPanel>(name).alpha; }
	/// <summary>
	/// Quaternion.Angle gives 0 to 180 degrees, so a full turn reads as 0, the same as rest.
	/// </summary>
	static float Turned() { return Quaternion.Angle(Session.FindAny("carRotateParent").transform.rotation, Quaternion.identity); }
	/// <summary>
	/// The i-th row of the achievements grid, in sibling order.
	/// </summary>
	static GameObject Row(int i, string part) { return Session.FindAny("achievementsGrid").transform.Cast<Transform>().ElementAt(i).Find(part).gameObject; }
	static UILabel RowLabel(int i) { return Row(i, "Label_achievement").GetComponent<UILabel>(); }
	static int[] Depths(params string[] tabs) { return tabs.Select(t => Get<UIPanel>(t).depth).ToArray(); }
	/// <summary>
	/// Sends "pref" with the key taken from the expected text, so "Coins = 50" asks for "pref
	/// Coins" and compares the whole answer.
	/// </summary>
	static void Pref(Session game, string shown) { Assert.Equal(shown, game.Run("pref " + shown.Split(' ')[0])); }

	/// <summary>The main menu with these coins and the garage opened from home.</summary>
	static Session Garage(int coins)
	{
		// The coins are saved before the Session so that the menu reads them when it starts.
		PlayerPrefs.SetInt("Coins", coins);
		Session game = new Session();
		game.Run("send Scripts takeGarageScreenshots");
		return game;
	}

	// Garage
	[Fact]
	public void GarageSpendsCoinsOnAConfirmedCarAndKeepsItSelected()
	{
		if (Fresh.Run(this)) return;
		using (Session game = Garage(300))
		{
			game.Run("send Car_1 Pressed");
			Assert.Contains("TRACTOR", Text("purchaseConfrimLabel"));
			Assert.Equal(1f, Alpha("purchaseConfirmPanel"));
			game.Run("send Scripts YesConfirmPressed");
			Assert.Equal(0f, Alpha("purchaseConfirmPanel"));
			// 300 coins less the tractor's price of 250 leaves 50, and the bought car becomes the
			// selected one.
			Pref(game, "Coins = 50");
			Assert.Equal("50", Text("coinsLabel"));
			Pref(game, "SelectedCar = 1");
			Assert.True(Active("CarModel_1"));

			game.Run("load 1");
			// After a reload the bought car shows a tick and no price, and its background is
			// highlighted while car 0's is white.
			Assert.True(Active("Car_1/Tick"));
			Assert.False(Active("Car_1/Price"));
			Assert.Equal(new Color(1f, 0.9f, 0.3f), Get<UISprite>("Car_1/Sprite_BG").color);
			Assert.Equal(Color.white, Get<UISprite>("Car_0/Sprite_BG").color);
		}
	}

	[Fact]
	public void GarageShowsSavedLockStatesAndSendsEachLockToItsUnlock()
	{
		if (Fresh.Run(this)) return;
		// Saved before the start: the sports car is bought and one achievement is unlocked.
		PlayerPrefs.SetInt("Car_Sports_Car_Purchased", 1);
		PlayerPrefs.SetInt("100CloudBounces", 1);
		using (Session game = Garage(100))
		{
			Assert.True(Active("Car_5/Select"));
			Assert.False(Active("Car_5/Price"));
			Assert.Equal(Color.white, Get<UITexture>("Car_5/Texture_Car").color);
			// An owned car shows its picture in full colour, while a locked one shows as a black
			// shape.
			Assert.Equal(Color.black, Get<UITexture>("Car_1/Texture_Car").color);
			Assert.Equal("250", Text("Car_1/Price/Label_Price"));
			// A paid car's price is shown in money, and an achievement car shows the achievements
			// unlocked out of 15.
			Assert.Equal("$2.29", Text("Car_9/Price/Label_Price"));
			Assert.Equal("1 of 15", Text("Car_8/Price/Label_Price"));

			game.Run("send Car_5 Pressed");
			Pref(game, "SelectedCar = 5");
			game.Run("send Car_8 Pressed");
			// A car unlocked by achievements opens the unlock-all panel.
			Assert.Equal(1f, Alpha("unlockAllAchievementsPanel"));
			game.Run("send Car_9 Pressed");
			// Pressing the paid car online leaves its price showing and saves nothing; offline, it
			// brings up the no-internet popup.
			Assert.True(Active("Car_9/Price"));
			Pref(game, "Car_Hot_Rod_Purchased = (not set)");
			Application.internetReachability = NetworkReachability.NotReachable;
			game.Run("send Car_9 Pressed");
			Assert.True(Active("Panel_NoInternetPopUp"));

			game.Run("send Car_1 Pressed");
			// 100 coins is short of 250, so the not-enough panel opens in place of the confirm
			// panel.
			Assert.Equal(1f, Alpha("notEnoughCoinsPanel"));
			Assert.Equal(0f, Alpha("purchaseConfirmPanel"));
			Assert.Contains("TRACTOR", Text("notEnoughCoinsLabel"));
			game.Run("send Scripts BuyMoreCoinsPressed");
			Assert.Equal(0f, Alpha("notEnoughCoinsPanel"));
			Assert.False(Active("Panel_Garage"));
			// Going to the shop closes the garage and leaves the selection at car 5.
			Assert.True(Active("Panel_Shop"));
			Pref(game, "SelectedCar = 5");
			Assert.True(Active("CarModel_5"));
			// "touch" sets the pointer position before the press and release, so the drag turns
			// the car.
			game.Run("touch 0");
			game.Run("send CarSpinContainer OnPress true");
			game.Run("touch 30");
			game.Run("send CarSpinContainer OnPress false");
			Assert.True(Turned() > 0);
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void APaidHotRodIsSelectedOnlyFromTheGarage(bool onGarage)
	{
		if (Fresh.Run(this, new object[] { onGarage })) return;
		using (Session game = Garage(0))
		{
			// The purchase completes either with the garage open or after it has closed.
			if (!onGarage) game.Run("send Scripts closeGarage");
			Soomla.Store.SoomlaStore.CompletePurchaseForTest("hot_rod_car_ID");
			game.Run("wait 0.1");
			// Only a purchase completed inside the garage selects the hot rod; otherwise car 0
			// stays selected and the hot rod shows Select until pressed.
			Pref(game, onGarage ? "SelectedCar = 9" : "SelectedCar = 0");
			Assert.True(Active(onGarage ? "Car_9/Tick" : "Car_9/Select"));
			game.Run("send Scripts openGarage");
			game.Run("send Car_9 Pressed");
			Pref(game, "SelectedCar = 9");
		}
	}

	// A car's upgrades button, then the upgrades screen
	[Fact]
	public void UpgradesButtonOpensTheCarsUpgradesWhereATierIsBoughtAndBackLeaves()
	{
		if (Fresh.Run(this)) return;
		using (Session game = Garage(1000))
		{
			// The upgrades button also selects that car, opens the upgrades over a see-through
			// garage, shows the home car and lets it spin.
			game.Run("send Car_3 PressedUpgrades");
			Pref(game, "SelectedCar = 3");
			Assert.Equal(1f, Alpha("upgradesPanel"));
			Assert.Equal(0f, Alpha("Panel_Garage"));
			Assert.True(Active("carHomeObject"));
			Assert.True(Get<SpinCar>("CarSpinContainer").enabled);
			game.Run("send Scripts speedPressed");
			Assert.Equal(1f, Alpha("speedContent"));
			// The paint tab's collider is off while the speed content is open.
			Assert.False(Get<BoxCollider>("paintTab").enabled);
			Assert.True(Active("speed1PriceButton"));
			Assert.False(Active("speed1Button"));
			game.Run("send Scripts speed1PricePressed");
			Assert.Equal(1f, Alpha("purchaseConfirmPanel"));
			Assert.Contains("SPEED UPGRADE", Text("purchaseConfirmLabel"));
			game.Run("send Scripts purchaseUpgrade");
			Assert.Equal(0f, Alpha("purchaseConfirmPanel"));
			Pref(game, "3speed1 = 1");
			Pref(game, "speedUpgrade3 = 1");
			// Tier 1 costs 150 here: 1000 − 150 = 850. The owned flag "3speed1" and the active
			// tier "speedUpgrade3" are both saved.
			Pref(game, "Coins = 850");
			Assert.True(Active("CarModel_3/Spoiler1"));
			Assert.True(Active("speed1Button"));
			Assert.False(Active("speed1PriceButton"));
			Assert.True(Active("speed1On"));

			game.Run("send Scripts upgradesBack");
			// The first back leaves the speed content but keeps the upgrades panel; the tab
			// colliders come back about a second later, and a second back returns to the garage.
			Assert.Equal(1f, Alpha("upgradesPanel"));
			game.Run("wait 1.1");
			Assert.True(Get<BoxCollider>("paintTab").enabled);
			game.Run("send Scripts upgradesBack");
			Assert.Equal(0f, Alpha("upgradesPanel"));
			Assert.Equal(1f, Alpha("Panel_Garage"));
			Assert.False(Active("carHomeObject"));
			Assert.False(Get<SpinCar>("CarSpinContainer").enabled);
		}
	}

	[Theory]
	[InlineData("speed", 2, "Spoiler2", "Spoiler1")]
	[InlineData("boost", 1, "GasCan1", "GasCan2")]
	[InlineData("boost", 2, "GasCan2", "GasCan1")]
	[InlineData("strength", 1, "Bullbar", "Skull")]
	[InlineData("strength", 2, "Skull", "Spoiler1")]
	public void EachUpgradeTierIsChargedSavedAndShownOnTheSelectedCar(string kind, int tier, string shown, string hidden)
	{
		if (Fresh.Run(this, new object[] { kind, tier, shown, hidden })) return;
		using (Session game = Garage(600))
		{
			game.Run("send Car_3 PressedUpgrades");
			game.Run("send Scripts " + kind + "Pressed");
			game.Run("send Scripts " + kind + tier + "PricePressed");
			game.Run("send Scripts purchaseUpgrade");
			// The keys are "<car><kind><tier>" for owned tiers and "<kind>Upgrade<car>" for the
			// active tier.
			Pref(game, "3" + kind + tier + " = 1");
			Pref(game, kind + "Upgrade3 = " + tier);
			// From 600 coins, tier 1 leaves 450 (150 charged) and tier 2 leaves 100 (500 charged).
			Pref(game, "Coins = " + (tier == 1 ? 450 : 100));
			Assert.True(Active("CarModel_3/" + shown));
			Assert.False(Active("CarModel_3/" + hidden));
			// Only the selected car's model wears the part; car 0's does not.
			Assert.False(Active("CarModel_0/" + shown));
			Assert.True(Active(kind + tier + "On"));
		}
	}

	[Fact]
	public void OwnedSpeedTiersToggleAndSwapTheSportsCarsSpoiler()
	{
		if (Fresh.Run(this)) return;
		// Both speed tiers are owned before the start, so no coins are needed.
		PlayerPrefs.SetInt("5speed1", 1);
		PlayerPrefs.SetInt("5speed2", 1);
		using (Session game = Garage(0))
		{
			game.Run("send Car_5 PressedUpgrades");
			game.Run("send Scripts speedPressed");
			Assert.True(Active("speed2Button"));
			Assert.False(Active("speed2PriceButton"));
			game.Run("send Scripts speed15");
			// Tier 1's spoiler takes the place of the sports car's own spoiler.
			Assert.True(Active("CarModel_5/Spoiler1"));
			Assert.False(Active("SportsCarSpoiler"));
			game.Run("send Scripts speed30");
			Pref(game, "speedUpgrade5 = 2");
			Assert.False(Active("CarModel_5/Spoiler1"));
			Assert.True(Active("CarModel_5/Spoiler2"));
			Assert.True(Active("speed2On"));
			Assert.False(Active("speed1On"));
			// Pressing the active tier again turns it off: the active tier is saved as 0 and the
			// car's own spoiler comes back, with no coins charged.
			game.Run("send Scripts speed30");
			Pref(game, "speedUpgrade5 = 0");
			Assert.False(Active("CarModel_5/Spoiler2"));
			Assert.True(Active("SportsCarSpoiler"));
			Pref(game, "Coins = 0");
		}
	}

	[Fact]
	public void AnUpgradeWithTooFewCoinsOffersTheShop()
	{
		if (Fresh.Run(this)) return;
		using (Session game = Garage(100))
		{
			game.Run("send Car_0 PressedUpgrades");
			game.Run("send Scripts boostPressed");
			game.Run("send Scripts boost1PricePressed");
			// 100 coins is not enough for boost tier 1 on car 0.
			Assert.Equal(1f, Alpha("notEnoughCoinsPanel"));
			Assert.Equal(0f, Alpha("purchaseConfirmPanel"));
			Assert.Contains("BOOST UPGRADE", Text("notEnoughCoinsLabel"));
			game.Run("send Scripts openShopNotEnoughCoins");
			Assert.Equal(0f, Alpha("notEnoughCoinsPanel"));
			Assert.Equal(0f, Alpha("upgradesPanel"));
			Assert.True(Active("Panel_Shop"));
			// Opening the shop from here closes the upgrades and gives the spin camera the whole
			// screen again, with nothing charged and nothing owned.
			Assert.Equal(new Rect(0, 0, 1, 1), Get<Camera>("spinCarCam").rect);
			Pref(game, "Coins = 100");
			Pref(game, "0boost1 = (not set)");
		}
	}

	[Theory]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	public void ABoughtPaintSwatchIsAppliedTickedAndRestoredOnTheNextStart(int swatch)
	{
		if (Fresh.Run(this, new object[] { swatch })) return;
		using (Session game = Garage(120))
		{
			// Another swatch's price button, checked after the restart to show that only the
			// bought swatch was unlocked.
			string price = "paint" + swatch + "PriceButton", tick = "PaintTick_" + swatch, other = swatch == 2 ? "paint3PriceButton" : "paint2PriceButton";
			game.Run("send Car_0 PressedUpgrades");
			game.Run("send Scripts paintPressed");
			Assert.Equal(1f, Alpha("paintContent"));
			Assert.True(Active("PaintTick_1"));
			Assert.True(Active(price));
			game.Run("send Scripts paintLock" + swatch + "Pressed");
			game.Run("send Scripts purchaseUpgrade");
			Upgrades upgrades = Get<Upgrades>("Scripts");
			// The swatch number is 1-based, so swatch 2 takes element 1; swatch 1 is ticked by
			// default.
			Color paint = upgrades.carPaintColours1[swatch - 1];
			Assert.Equal(paint, upgrades.carPaint1.color);
			// Each swatch costs 50 here: 120 − 50 = 70.
			Pref(game, "Coins = 70");
			Assert.False(Active(price));
			Assert.True(Active(tick));
			Assert.False(Active("PaintTick_1"));

			game.Run("load 1");
			// On the next start the saved colour is back on the car before the garage is opened.
			Assert.Equal(paint, Get<Upgrades>("Scripts").carPaint1.color);
			game.Run("send Scripts takeGarageScreenshots");
			game.Run("send Car_0 PressedUpgrades");
			game.Run("send Scripts paintPressed");
			Assert.True(Active(tick));
			Assert.False(Active(price));
			Assert.True(Active(other));
		}
	}

	// Car spin
	[Fact]
	public void CarSpinTurnsWithADragEasesAfterReleaseAndResetsWhenIdle()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("touch 60");
			game.Run("send CarSpinContainer OnPress true");
			// A press with the pointer at 60 turns the car about 20°; after release it eases on to
			// about 80° within a second and holds near there.
			Assert.Equal(20f, Turned(), 0.5f);
			game.Run("send CarSpinContainer OnPress false");
			game.Run("wait 1");
			float eased = Turned();
			Assert.Equal(80f, eased, 1.5f);
			game.Run("wait 1");
			Assert.Equal(eased, Turned(), 2.5f);
			game.Run("wait 3");
			// After three idle seconds the car is back at rest.
			Assert.Equal(0f, Turned(), 0.5f);
		}
	}

	[Fact]
	public void ADoubleClickSpinsTheCarOnceRoundUnlessAPressStopsIt()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("send CarSpinContainer OnDoubleClick");
			game.Run("wait 0.73");
			// A double click turns the car halfway round in about 0.73 s, and a second later it
			// has come full circle, which reads as 0.
			Assert.Equal(180f, Turned(), 10f);
			game.Run("wait 1");
			Assert.Equal(0f, Turned(), 0.5f);

			game.Run("send CarSpinContainer OnDoubleClick");
			game.Run("wait 0.73");
			game.Run("touch 0");
			game.Run("send CarSpinContainer OnPress true");
			float stopped = Turned();
			game.Run("wait 0.5");
			Assert.Equal(stopped, Turned(), 0.5f);
			// A press during the spin stops it where it is, near halfway.
			Assert.Equal(180f, stopped, 20f);
		}
	}

	// Garage previews
	[Fact]
	public void GaragePreviewsRenderEveryCarPutTheSceneBackAndOpenTheGarageFromHome()
	{
		if (Fresh.Run(this)) return;
		// Saved before the start, so car 7's preview shows its tier-2 part, the Skull.
		PlayerPrefs.SetInt("strengthUpgrade7", 2);
		using (Session game = new Session())
		{
			// Turned by hand first, to check that the previews put the spin back to rest.
			Session.FindAny("carRotateParent").transform.rotation = Quaternion.Euler(0, 90, 0);
			game.Run("send Scripts takeGarageScreenshotsBack");
			Assert.False(Active("Panel_Garage"));
			game.Run("send Scripts takeGarageScreenshots");
			Assert.True(Active("Panel_Garage"));
			for (int i = 0; i < CarScript.numCars; i++)
			{
				Assert.Equal(2, Get<Camera>("GarageCam_" + i).renderCount);
				// Each car gets its own camera, rendered twice, at x = 5 · (i + 1), e.g. camera 2
				// at 15; every model is moved back to x 0 and hidden.
				Assert.Equal(5f * (i + 1), Session.FindAny("GarageCam_" + i).transform.position.x);
				Assert.Equal(0f, Session.FindAny("CarModel_" + i).transform.position.x);
				Assert.False(Active("CarModel_" + i));
			}
			Assert.Equal(0f, Turned(), 0.5f);
			// The preview leaves car 3's left door at a fixed open rotation.
			Assert.Equal(Quaternion.Euler(-75, 180, 180), Session.FindAny("CarModel_3/DoorLeft").transform.rotation);
			Assert.True(Active("CarModel_7/Skull"));
			Assert.True(Active("cameraHome"));
			Assert.False(Get<SpinCar>("CarSpinContainer").enabled);
			Assert.True(Get<Animation>("carAniParent").isPlaying);
		}
	}

	// Settings
	[Fact]
	public void SettingsSoundToggleMutesAndStaysOffOnTheNextStart()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("send Toggle_sound OnClick");
			// The toggle mutes the listener and saves SoundOn 0; a reload keeps it off, and a
			// second click turns it back on.
			Assert.Equal(0f, AudioListener.volume);
			Pref(game, "SoundOn = 0");
			Assert.Equal("OFF", Text("soundToggleButton/onOffLabel"));
			Assert.Equal(new Color(0.9f, 0.2f, 0.2f), Get<UISprite>("soundToggleButton/buttonSprite").color);
			game.Run("load 1");
			Assert.Equal(0f, AudioListener.volume);
			Pref(game, "SoundOn = 0");
			Assert.Equal("OFF", Text("soundToggleButton/onOffLabel"));
			game.Run("send Toggle_sound OnClick");
			Assert.Equal(1f, AudioListener.volume);
			Pref(game, "SoundOn = 1");
			Assert.Equal("ON", Text("soundToggleButton/onOffLabel"));
		}
	}

	[Theory]
	[InlineData("helpScreen", "ShowHelp")]
	[InlineData("altitudeBar", "ShowHeightBar")]
	[InlineData("distanceBar", "ShowProgressBar")]
	[InlineData("friendsProgress", "ShowFriendsProgress")]
	public void EachSettingsToggleFlipsItsKeyAndShowsASavedOff(string setting, string key)
	{
		if (Fresh.Run(this, new object[] { setting, key })) return;
		using (Session game = new Session())
		{
			// Each toggle's button objects sit under "<setting>ToggleButton/".
			string button = setting + "ToggleButton/";
			game.Run("send Toggle_" + setting + " OnClick");
			Pref(game, key + " = 0");
			Assert.Equal("OFF", Text(button + "onOffLabel"));
			game.Run("load 1");
			Assert.Equal("OFF", Text(button + "onOffLabel"));
			game.Run("send Toggle_" + setting + " OnClick");
			Pref(game, key + " = 1");
			Assert.Equal("ON", Text(button + "onOffLabel"));
			// Switched on, the button's default colour is green.
			Assert.Equal(green, Get<UIButton>(button + "buttonScript").defaultColor);
		}
	}

	[Fact]
	public void SettingsTabsAndClosingLogAnalytics()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("send Scripts SettingsOpened");
			game.Run("send Toggle_helpScreen OnClick");
			// Hits are cleared after opening, so only the tab presses below are counted.
			Hits().Clear();
			game.Run("send Scripts SettingsTabPressed");
			game.Run("send Scripts CreditsTabPressed");
			game.Run("send Scripts CreditsTabPressed");
			game.Run("send Scripts SettingsTabPressed");
			// A press on the tab already in front logs nothing: four presses log two screens.
			Assert.Equal(new[] { "GA screen: Credits", "GA screen: Settings" }, Hits());
			game.Run("send Scripts RestorePurchasesPressed");
			Assert.True(Active("restorePurchasesTickObj"));
			Hits().Clear();
			game.Run("send Scripts SettingsClosed");
			// Closing the settings hides the restore tick and logs one event per setting, in a
			// fixed order.
			Assert.False(Active("restorePurchasesTickObj"));
			// Help is off because of the earlier toggle; the rest keep their default on.
			string[] states = { "Sound_State/On", "Help_Screen_State/Off", "Altitude_Bar_State/On", "Distance_Bar_State/On", "Friends_Progress_State/On" };
			Assert.Equal(states.Select(s => "GA event: Game_Event/Settings_" + s + "/0"), Hits());
		}
	}

	[Fact]
	public void FacebookButtonsFollowTheLoginStateAndOfflineRestoreAsksForInternet()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("send Scripts SettingsOpened");
			Assert.True(Active("fbLoginButton"));
			Assert.False(Active("fbLogoutButton"));
			game.Run("send Scripts FBLoginPressed");
			game.Run("wait 0.1");
			Assert.False(Active("fbLoginButton"));
			Assert.True(Active("fbLogoutButton"));
			// The name is read in at login.
			Assert.Equal("PLAYER", FacebookStuff.usersName);
			game.Run("send Scripts FBLogoutPressed");
			Assert.Equal(1f, Alpha("fbLogoutPopupPanel"));
			game.Run("send Scripts DenyFBLogoutPressed");
			// Denying the logout popup closes it and keeps the login.
			Assert.Equal(0f, Alpha("fbLogoutPopupPanel"));
			Assert.True(Facebook.Unity.FB.IsLoggedIn);

			Application.internetReachability = NetworkReachability.NotReachable;
			game.Run("send Scripts OnApplicationFocus true");
			// Focus while offline shows the login button even though the login is kept, and
			// restoring purchases asks for internet without showing the tick.
			Assert.True(Active("fbLoginButton"));
			game.Run("send Scripts RestorePurchasesPressed");
			Assert.False(Active("restorePurchasesTickObj"));
			Assert.True(Active("Panel_NoInternetPopUp"));
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			game.Run("send Scripts OnApplicationFocus true");
			// Focus back online shows the logout button again.
			Assert.True(Active("fbLogoutButton"));

			game.Run("send Scripts FBLogoutPressed");
			game.Run("send Scripts ConfirmFBLogoutPressed");
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
			Assert.True(Active("fbLoginButton"));
			Assert.False(Active("fbLogoutButton"));
			Assert.Equal(0f, Alpha("fbLogoutPopupPanel"));
		}
	}

	// Statistics window
	[Fact]
	public void StatisticsWindowListsTheSavedStatsInStep()
	{
		if (Fresh.Run(this)) return;
		// Stats are saved before the start so that the window reads them.
		PlayerPrefs.SetInt("NumberOfPlays", 12);
		PlayerPrefs.SetInt("TotalDist", 3456);
		PlayerPrefs.SetFloat("AverageSpeed", 3.456f);
		PlayerPrefs.SetInt("IndexOfFavCar", 5);
		using (Session game = new Session())
		{
			game.Run("send Scripts RefreshStats");
			Session.FindAny("statsScrollView").transform.localPosition = new Vector3(0, -500, 0);
			game.Run("send Scripts RefreshStats");
			// A refresh scrolls the list back to the top.
			Assert.Equal(Vector3.zero, Session.FindAny("statsScrollView").transform.localPosition);
			string[] names = Text("statNamesLabel").Split('\n');
			string[] values = Text("statValuesLabel").Split('\n');
			Assert.Equal(24, names.Length);
			Assert.Equal(24, values.Length);
			// Each label holds 24 lines; the first values are plays, total distance and a third
			// distance of 0m.
			Assert.Equal(new[] { "12", "3456m", "0m" }, values.Take(3));
			Assert.Equal("AVERAGE SPEED", names[21]);
			// The average speed is rounded to two places: 3.456 becomes 3.46m/s.
			Assert.Equal("3.46m/s", values[21]);
			Assert.Equal("FAVOURITE VEHICLE", names[23]);
			// The saved favourite index 5 is shown as SPORTS CAR.
			Assert.Equal("SPORTS CAR", values[23]);
		}
	}

	// Achievements window
	[Fact]
	public void AchievementsTableShowsUnlockedRowsWithStarsBarsAndNewOnesInGreen()
	{
		if (Fresh.Run(this)) return;
		PlayerPrefs.SetInt("100CloudBounces", 1);
		PlayerPrefs.SetInt("BalloonsBounced", 50);
		using (Session game = new Session())
		{
			// All 15 rows are always listed; only one is unlocked.
			Assert.Equal(15, Session.FindAny("achievementsGrid").transform.Cast<Transform>().Count());
			Assert.Equal(1, AchievementsWindow.numAchievementsUnlocked);
			Assert.Equal("100 CLOUD BOUNCES", RowLabel(0).text);
			// An unlocked achievement that is not new keeps a white label, with its star and a
			// full bar.
			Assert.Equal(Color.white, RowLabel(0).color);
			Assert.True(Row(0, "Sprite_star").activeSelf);
			Assert.False(Row(0, "Sprite_achievement_off").activeSelf);
			Assert.Equal(1f, Row(0, "Sprite_achievement_on").GetComponent<UISprite>().fillAmount);
			// 50 balloons bounced fills half of that row's bar and its shadow, with no star.
			Assert.Equal(0.5f, Row(1, "Sprite_achievement_on").GetComponent<UISprite>().fillAmount);
			Assert.Equal(0.5f, Row(1, "Sprite_achievement_on/Sprite_achievement_shadow").GetComponent<UISprite>().fillAmount);
			Assert.False(Row(1, "Sprite_star").activeSelf);
			Assert.True(Row(1, "Sprite_achievement_off").activeSelf);

			PlayerPrefs.SetInt("500RampsJumped", 1);
			// A newly reported achievement is saved first, then passed on, then the window
			// refreshed.
			AchievementsWindow.NewAchievementsUnlocked(new List<string> { "500 RAMPS JUMPED OFF" });
			game.Run("send Scripts RefreshAchievements");
			// Refreshing does not add rows: still 15, now with 2 unlocked and the new row in
			// green.
			Assert.Equal(15, Session.FindAny("achievementsGrid").transform.Cast<Transform>().Count());
			Assert.Equal(2, AchievementsWindow.numAchievementsUnlocked);
			Assert.Equal(green, RowLabel(2).color);
			Assert.True(Row(2, "Sprite_star").activeSelf);
		}
	}

	// Tabbed menus, social tab, panel-alpha buttons
	[Fact]
	public void TabbedMenuFrontsThePressedTabAndLeavingAchievementsMarksThemViewed()
	{
		if (Fresh.Run(this)) return;
		// The static viewed flag is cleared before the start.
		GameOverFooter.viewedNewAchievements = false;
		PlayerPrefs.SetInt("100CloudBounces", 1);
		AchievementsWindow.NewAchievementsUnlocked(new List<string> { "100 CLOUD BOUNCES" });
		using (Session game = new Session())
		{
			// The stats button is green while new achievements are unviewed.
			Assert.Equal(green, Get<UISprite>("statsButton").color);
			Hits().Clear();
			game.Run("send Scripts StatsTabPressed");
			game.Run("send Scripts StatsTabPressed");
			// The pressed tab goes to depth 15 and the others follow below it; a second press
			// changes nothing.
			Assert.Equal(new[] { 15, 14, 13 }, Depths("Tab_Stats", "Tab_Highscores", "Tab_Achievements"));
			Assert.Equal(Color.white, Get<UISprite>("Tab_Stats/Sprite_Tab").color);
			Assert.Equal(Color.grey, Get<UISprite>("Tab_Highscores/Sprite_Tab").color);
			Assert.Equal(1f, Alpha("Tab_Stats/Content"));
			Assert.Equal(0f, Alpha("Tab_Highscores/Content"));
			Assert.False(GameOverFooter.viewedNewAchievements);
			Assert.Equal(green, RowLabel(0).color);

			game.Run("send Scripts AchievementsTabPressed");
			// Opening the achievements tab does not mark them viewed; leaving it does.
			Assert.False(GameOverFooter.viewedNewAchievements);
			Assert.Equal(green, RowLabel(0).color);
			Assert.Equal(new[] { 15, 14, 13 }, Depths("Tab_Achievements", "Tab_Stats", "Tab_Highscores"));
			game.Run("send Scripts StatsTabPressed");
			Assert.True(GameOverFooter.viewedNewAchievements);
			// Once viewed, the button and tab label turn orange and the row turns white.
			Assert.Equal(orange, Get<UISprite>("statsButton").color);
			Assert.Equal(orange, Get<UILabel>("achievementsTabLabel").color);
			Assert.Equal(Color.white, RowLabel(0).color);
			// Each tab switch logs one screen hit; the repeated stats press logged none.
			Assert.Equal(new[] { "GA screen: Statistics_Home", "GA screen: Achievements_Home", "GA screen: Statistics_Home" }, Hits());

			game.Run("send Scripts ResetAll");
			// ResetAll brings the highscores tab back to the front.
			Assert.Equal(new[] { 15, 14, 13 }, Depths("Tab_Highscores", "Tab_Stats", "Tab_Achievements"));
			Assert.Equal(1f, Alpha("Tab_Highscores/Content"));
			Assert.Equal(0f, Alpha("Tab_Achievements/Content"));
		}
	}

	[Fact]
	public void SocialTabOpensAndClosesThroughItsTweensAndAHideButtonSetsItsPanelsAlpha()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			Transform tab = Session.FindAny("SocialTab/Tab").transform;
			Vector3 open = new Vector3(0, 300, 0);
			game.Run("send SocialTab TabPressed");
			Assert.True(Active("WhiteBG"));
			game.Run("send SocialTab TabPressed");
			game.Run("send SocialTab WhiteBGPressed");
			game.Run("wait 0.4");
			// Presses made while the tab opens do not send it back: after 0.4 s it is open at y
			// 300, with the background at 0.6 alpha.
			Assert.Equal(open, tab.localPosition);
			Assert.Equal(0.6f, Alpha("WhiteBG"), 0.01f);
			game.Run("send SocialTab WhiteBGPressed");
			game.Run("wait 0.4");
			Assert.Equal(Vector3.zero, tab.localPosition);
			// Pressing the background closes the tab back to zero and hides the background.
			Assert.False(Active("WhiteBG"));
			game.Run("send SocialTab TabPressed");
			game.Run("wait 0.4");
			Assert.Equal(open, tab.localPosition);
			Assert.True(Active("WhiteBG"));

			game.Run("send Button_HidePopup OnClick");
			// The hide button sets its popup panel's alpha to 0.
			Assert.Equal(0f, Alpha("Panel_Popup"));
		}
	}
}
