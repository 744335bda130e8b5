using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	static T Get<T>(string name) where T : Component { return Session.FindAny(name).GetComponent<T>(); }
	static bool Active(string name) { return Session.FindAny(name).activeSelf; }
	static float Alpha(string name) { return Get<UIPanel>(name).alpha; }

	/// <summary>A main menu with these coins, the garage open from home.</summary>
	static Session Garage(int coins)
	{
		Session game = new Session();
		PlayerPrefs.SetInt("Coins", coins);
		game.Run("load 1");
		game.Run("send Scripts takeGarageScreenshots");
		return game;
	}

	// job 6: garage
	[Fact]
	public void GarageSpendsCoinsOnAConfirmedCarAndKeepsItSelected()
	{
		if (Fresh.Run(this)) return;
		using (Session game = Garage(300))
		{
			game.Run("send Car_1 Pressed");
			Assert.Contains("TRACTOR", Get<UILabel>("purchaseConfrimLabel").text);
			Assert.Equal(1f, Alpha("purchaseConfirmPanel"));
			game.Run("send Scripts YesConfirmPressed");
			Assert.Equal(0f, Alpha("purchaseConfirmPanel"));
			Assert.Equal("Coins = 50", game.Run("pref Coins"));
			Assert.Equal("50", Get<UILabel>("coinsLabel").text);
			Assert.Equal("SelectedCar = 1", game.Run("pref SelectedCar"));
			Assert.True(Active("CarModel_1"));
			Assert.False(Active("CarModel_0"));

			game.Run("load 1");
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
		using (Session game = new Session())
		{
			PlayerPrefs.SetInt("Car_Sports_Car_Purchased", 1);
			PlayerPrefs.SetInt("100CloudBounces", 1);
			game.Run("load 1");
			game.Run("send Scripts takeGarageScreenshots");
			Assert.True(Active("Car_5/Tick"));
			Assert.False(Active("Car_5/Price"));
			Assert.Equal(Color.white, Get<UITexture>("Car_5/Texture_Car").color);
			Assert.Equal(Color.black, Get<UITexture>("Car_1/Texture_Car").color);
			Assert.Equal("250", Get<UILabel>("Car_1/Price/Label_Price").text);
			Assert.Equal("$2.29", Get<UILabel>("Car_9/Price/Label_Price").text);
			Assert.Equal("1 of 15", Get<UILabel>("Car_8/Price/Label_Price").text);

			game.Run("send Car_5 Pressed");
			Assert.Equal("SelectedCar = 5", game.Run("pref SelectedCar"));
			Assert.Equal(0f, Alpha("purchaseConfirmPanel"));

			game.Run("send Car_8 Pressed");
			Assert.Equal(1f, Alpha("unlockAllAchievementsPanel"));

			game.Run("send Car_9 Pressed");
			Assert.True(Active("Car_9/Price"));
			Assert.Equal("Car_Hot_Rod_Purchased = (not set)", game.Run("pref Car_Hot_Rod_Purchased"));
			Application.internetReachability = NetworkReachability.NotReachable;
			game.Run("send Car_9 Pressed");
			Assert.True(Active("Panel_NoInternetPopUp"));

			game.Run("send Car_1 Pressed");
			Assert.Equal(1f, Alpha("notEnoughCoinsPanel"));
			Assert.Equal(0f, Alpha("purchaseConfirmPanel"));
			Assert.Contains("TRACTOR", Get<UILabel>("notEnoughCoinsLabel").text);
			game.Run("send Scripts BuyMoreCoinsPressed");
			Assert.Equal(0f, Alpha("notEnoughCoinsPanel"));
			Assert.False(Active("Panel_Garage"));
			Assert.True(Active("Panel_Shop"));
			Assert.Equal("SelectedCar = 5", game.Run("pref SelectedCar"));
			Assert.Equal("Coins = (not set)", game.Run("pref Coins"));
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
			if (!onGarage) game.Run("send Scripts closeGarage");
			Soomla.Store.SoomlaStore.CompletePurchaseForTest("hot_rod_car_ID");
			game.Run("wait 0.1");
			Assert.Equal(onGarage ? "SelectedCar = 9" : "SelectedCar = 0", game.Run("pref SelectedCar"));
			Assert.Equal(onGarage, Active("CarModel_9"));
			Assert.True(Active("Car_9/Tick"));
			game.Run("send Scripts openGarage");
			game.Run("send Car_9 Pressed");
			Assert.Equal("SelectedCar = 9", game.Run("pref SelectedCar"));
		}
	}

	[Fact]
	public void ACarsUpgradesButtonSelectsItAndOpensItsUpgrades()
	{
		if (Fresh.Run(this)) return;
		using (Session game = Garage(0))
		{
			game.Run("send Car_3 PressedUpgrades");
			Assert.Equal("SelectedCar = 3", game.Run("pref SelectedCar"));
			Assert.True(Active("CarModel_3"));
			Assert.Equal(1f, Alpha("upgradesPanel"));
			Assert.Equal(0f, Alpha("Panel_Garage"));
			Assert.True(Active("carHomeObject"));
			Assert.True(Get<SpinCar>("CarSpinContainer").enabled);
		}
	}

	// job 7: upgrades and paint
	[Fact]
	public void UpgradesBuyASpeedTierAndBackClosesTheTabThenLeaves()
	{
		if (Fresh.Run(this)) return;
		using (Session game = Garage(1000))
		{
			game.Run("send Car_0 PressedUpgrades");
			game.Run("send Scripts speedPressed");
			Assert.Equal(1f, Alpha("speedContent"));
			Assert.True(Active("speed1PriceButton"));
			Assert.False(Active("speed1Button"));
			game.Run("send Scripts speed1PricePressed");
			Assert.Equal(1f, Alpha("purchaseConfirmPanel"));
			Assert.Contains("SPEED UPGRADE", Get<UILabel>("purchaseConfirmLabel").text);
			game.Run("send Scripts purchaseUpgrade");
			Assert.Equal(0f, Alpha("purchaseConfirmPanel"));
			Assert.Equal("0speed1 = 1", game.Run("pref 0speed1"));
			Assert.Equal("speedUpgrade0 = 1", game.Run("pref speedUpgrade0"));
			Assert.Equal("Coins = 850", game.Run("pref Coins"));
			Assert.True(Active("CarModel_0/Spoiler1"));
			Assert.True(Active("speed1Button"));
			Assert.False(Active("speed1PriceButton"));
			Assert.True(Active("speed1On"));

			game.Run("send Scripts upgradesBack");
			Assert.Equal(1f, Alpha("upgradesPanel"));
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
			Assert.Equal("3" + kind + tier + " = 1", game.Run("pref 3" + kind + tier));
			Assert.Equal(kind + "Upgrade3 = " + tier, game.Run("pref " + kind + "Upgrade3"));
			Assert.Equal("Coins = " + (tier == 1 ? 450 : 100), game.Run("pref Coins"));
			Assert.True(Active("CarModel_3/" + shown));
			Assert.False(Active("CarModel_3/" + hidden));
			Assert.False(Active("CarModel_0/" + shown));
			Assert.True(Active(kind + tier + "On"));
		}
	}

	[Fact]
	public void OwnedSpeedTiersToggleAndSwapTheSportsCarsSpoiler()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			PlayerPrefs.SetInt("5speed1", 1);
			PlayerPrefs.SetInt("5speed2", 1);
			game.Run("load 1");
			game.Run("send Scripts takeGarageScreenshots");
			game.Run("send Car_5 PressedUpgrades");
			game.Run("send Scripts speedPressed");
			Assert.True(Active("speed2Button"));
			Assert.False(Active("speed2PriceButton"));
			game.Run("send Scripts speed15");
			Assert.True(Active("CarModel_5/Spoiler1"));
			Assert.False(Active("SportsCarSpoiler"));
			game.Run("send Scripts speed30");
			Assert.Equal("speedUpgrade5 = 2", game.Run("pref speedUpgrade5"));
			Assert.False(Active("CarModel_5/Spoiler1"));
			Assert.True(Active("CarModel_5/Spoiler2"));
			Assert.True(Active("speed2On"));
			Assert.False(Active("speed1On"));
			game.Run("send Scripts speed30");
			Assert.Equal("speedUpgrade5 = 0", game.Run("pref speedUpgrade5"));
			Assert.False(Active("CarModel_5/Spoiler2"));
			Assert.True(Active("SportsCarSpoiler"));
			Assert.Equal("Coins = (not set)", game.Run("pref Coins"));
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
			Assert.Equal(1f, Alpha("notEnoughCoinsPanel"));
			Assert.Equal(0f, Alpha("purchaseConfirmPanel"));
			Assert.Contains("BOOST UPGRADE", Get<UILabel>("notEnoughCoinsLabel").text);
			game.Run("send Scripts openShopNotEnoughCoins");
			Assert.Equal(0f, Alpha("notEnoughCoinsPanel"));
			Assert.Equal(0f, Alpha("upgradesPanel"));
			Assert.True(Active("Panel_Shop"));
			Assert.Equal(new Rect(0, 0, 1, 1), Get<Camera>("spinCarCam").rect);
			Assert.Equal("Coins = 100", game.Run("pref Coins"));
			Assert.Equal("0boost1 = (not set)", game.Run("pref 0boost1"));
		}
	}

	[Fact]
	public void ABoughtPaintSwatchIsAppliedTickedAndRestoredOnTheNextStart()
	{
		if (Fresh.Run(this)) return;
		using (Session game = Garage(120))
		{
			game.Run("send Car_0 PressedUpgrades");
			game.Run("send Scripts paintPressed");
			Assert.Equal(1f, Alpha("paintContent"));
			Assert.True(Active("PaintTick_1"));
			Assert.True(Active("paint3PriceButton"));
			game.Run("send Scripts paintLock3Pressed");
			game.Run("send Scripts purchaseUpgrade");
			Upgrades upgrades = Get<Upgrades>("Scripts");
			Color paint = upgrades.carPaintColours1[2];
			Assert.Equal(paint, upgrades.carPaint1.color);
			Assert.Equal("Coins = 70", game.Run("pref Coins"));
			Assert.False(Active("paint3PriceButton"));
			Assert.True(Active("PaintTick_3"));
			Assert.False(Active("PaintTick_1"));
			game.Run("send Scripts upgradesBack");
			game.Run("send Scripts upgradesBack");

			game.Run("load 1");
			Assert.Equal(paint, Get<Upgrades>("Scripts").carPaint1.color);
			game.Run("send Scripts takeGarageScreenshots");
			game.Run("send Car_0 PressedUpgrades");
			game.Run("send Scripts paintPressed");
			Assert.True(Active("PaintTick_3"));
			Assert.False(Active("paint3PriceButton"));
			Assert.True(Active("paint2PriceButton"));
		}
	}
}
