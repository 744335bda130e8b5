/*
 * Drives the shop, purchases, restore and video ads through a Session, which each test opens in a
 * using block and steers with text commands such as "load 2", "send Scripts OpenShop" and "wait
 * 1.1". Tests pick a branch by writing shared static state before a command: internet
 * reachability, the Advertisement fields, PlayerPrefs and MyUnityIAPManager.paidToRemoveAds.
 * SoomlaStore.CompletePurchaseForTest makes a purchase succeed. Results are read back from
 * PlayerPrefs, objects found by path and the analytics lines from Hits.
 */
using System.Collections.Generic;
using Example;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Look;

public class StoreTests
{
	/// <summary>
	/// Reads activeSelf, the object's own flag, so an item counts as shown even while a parent
	/// panel is inactive.
	/// </summary>
	static bool Active(string path) { return Session.FindAny(path).activeSelf; }

	// The market's prices fill the shop in both scenes, and the owned items show as owned
	[Fact]
	public void ShopShowsMarketPricesAndOwnedItemsInBothScenes()
	{
		// When Fresh.Run returns true the body is skipped; otherwise a new Session runs and is
		// disposed at the end of the using block.
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			Assert.Equal("$1.49", Text("Coins_500_Item/Label_Price"));
			Assert.Equal("$2.29", Text("Hot_Rod_Item/Label_Price"));
			Assert.Equal("$3.99", Text("Coins_2500_Item/Label_Price"));
			Assert.False(Active("Hot_Rod_Item/Sprite_Tick"));

			// The flag is set before scene 2 loads, so the shop built there reads the car as owned
			// and shows a tick, no price and a white sprite.
			PlayerPrefs.SetInt("Car_Hot_Rod_Purchased", 1);
			game.Run("load 2");
			Assert.Equal("$1.49", Text("UI Root/Panel_Shop/Panel_ShopScrollView/Remove_Ads_Item/Label_Price"));
			Assert.Equal("$2.29", Text("Coins_1000_Item/Label_Price"));
			Assert.True(Active("Hot_Rod_Item/Sprite_Tick"));
			Assert.False(Active("Hot_Rod_Item/Label_Price"));
			Assert.Equal(Color.white, Session.FindAny("Hot_Rod_Item/sprite_car").GetComponent<UISprite>().color);
			Assert.False(Active("Remove_Ads_Item/Sprite_Tick"));
		}
	}

	// a shop button: offline only the popup; online it logs and asks the store, which answers unpaid
	[Fact]
	public void ShopButtonOfflineShowsPopupOnlineLogsAndGetsAnUnpaidAnswer()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			List<string> cancelled = new List<string>();
			// Records the id of each cancelled market purchase in order, showing which clicks
			// reached the store.
			StoreEvents.OnMarketPurchaseCancelled += item => cancelled.Add(item.ItemId);
			game.Run("send Scripts OpenShop");

			// Offline, a click only opens the popup: no store call and no Remove_Ads analytics
			// hit.
			Application.internetReachability = NetworkReachability.NotReachable;
			game.Run("send Remove_Ads_Item OnClick");
			Assert.True(Active("UI Root/Panel_NoInternetPopUp"));
			Assert.Empty(cancelled);
			Assert.DoesNotContain(Hits(), h => h.Contains("Remove_Ads"));

			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			game.Run("send Remove_Ads_Item OnClick");
			game.Run("send Coins_1000_Item OnClick");
			Assert.Contains("GA event: Button_Press/Buy_Remove_Ads_Home//0", Hits());
			Assert.Contains("GA event: Button_Press/Buy_1000_Coins//0", Hits());
			// One cancellation per online click, in click order; unpaid, so the flag, the tick and
			// the coin count of 0 stay unchanged.
			Assert.Equal(new[] { "no_ads_ID", "coins_1000_ID" }, cancelled);
			Assert.False(MyUnityIAPManager.paidToRemoveAds);
			Assert.False(Active("Remove_Ads_Item/Sprite_Tick"));
			Assert.Equal(0, PlayerPrefs.GetInt("Coins", 0));
		}
	}

	// a coin pack that goes through adds its coins in either scene
	[Fact]
	public void CoinPackAddsItsCoinsInEitherScene()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// Worked numbers: 20 plus the 500 pack gives 520, then the 2500 pack in scene 2 gives
			// 3020.
			PlayerPrefs.SetInt("Coins", 20);
			SoomlaStore.CompletePurchaseForTest("coins_500_ID");
			Assert.Equal(520, PlayerPrefs.GetInt("Coins"));
			// The label is held by MainMenuManager here and by CoinManager in scene 2, so each
			// scene is checked through its own component.
			Assert.Equal("520", Session.FindAny("Scripts").GetComponent<MainMenuManager>().coinsLabel.text);

			game.Run("load 2");
			SoomlaStore.CompletePurchaseForTest("coins_2500_ID");
			Assert.Equal(3020, PlayerPrefs.GetInt("Coins"));
			Assert.Equal("3020", Session.FindAny("Scripts").GetComponent<CoinManager>().coinsLabel.text);
			Assert.Contains("GA event: Game_Event/Transaction_Success/2500_Coins_Bought/0", Hits());
		}
	}

	// remove ads bought in the game scene: owned, the game over buttons re-laid, the popup gone
	[Fact]
	public void RemoveAdsPurchaseMarksOwnedAndRelaysGameOverButtons()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			game.Run("send Scripts NoAdsPressed");
			// The popup is forced open so the test can see the purchase close it.
			Session.FindAny("UI Root/Panel_RemoveAdsPopUp").SetActive(true);
			GameOver gameOver = Session.FindAny("Scripts").GetComponent<GameOver>();
			Assert.True(gameOver.removeAdsButtonObj.activeSelf);

			SoomlaStore.CompletePurchaseForTest("no_ads_ID");
			// The checks follow a 0.1 s wait so the session can finish handling the purchase.
			game.Run("wait 0.1");
			Assert.True(MyUnityIAPManager.paidToRemoveAds);
			Assert.Equal(1, PlayerPrefs.GetInt("Remove_Ads_Purchased"));
			Assert.True(Active("Remove_Ads_Item/Sprite_Tick"));
			Assert.False(Active("Remove_Ads_Item/Label_Price"));
			Assert.False(gameOver.removeAdsButtonObj.activeSelf);
			// With the remove-ads button hidden, home and restart sit mirrored at x = -470 and
			// 470, y = -211.
			Assert.Equal(new Vector3(-470, -211, 0), gameOver.homeButton.localPosition);
			Assert.Equal(new Vector3(470, -211, 0), gameOver.restartButton.localPosition);
			Assert.False(Active("UI Root/Panel_RemoveAdsPopUp"));

			// Ownership survives the scene load: the main menu shop shows the tick as well.
			game.Run("load 1");
			Assert.True(Active("Remove_Ads_Item/Sprite_Tick"));
		}
	}

	// the hot rod bought in the main menu unlocks in the garage
	[Fact]
	public void HotRodPurchaseUnlocksTheCarInTheGarage()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			GarageManager garage = Session.FindAny("Scripts").GetComponent<GarageManager>();
			Assert.False(garage.selectableCars[Scenes.hotRod].purchased);

			SoomlaStore.CompletePurchaseForTest("hot_rod_car_ID");
			game.Run("wait 0.1");
			Assert.Equal(1, PlayerPrefs.GetInt("Car_Hot_Rod_Purchased"));
			Assert.True(garage.selectableCars[Scenes.hotRod].purchased);
			Assert.True(garage.selectableCars[Scenes.hotRod].selectObj.activeSelf);
			Assert.Equal(Color.white, garage.selectableCars[Scenes.hotRod].carSprite.color);
			Assert.True(Active("Hot_Rod_Item/Sprite_Tick"));
			Assert.Equal(Color.white, Session.FindAny("Hot_Rod_Item/sprite_car").GetComponent<UISprite>().color);
		}
	}

	// restore (as after a reinstall: the store owns what the prefs forgot): offline only the popup;
	// online the owned items come back in the shop and the garage, and the tick shows
	[Fact]
	public void RestorePurchasesBringsBackOwnedItemsOnlineAndShowsPopupOffline()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			// Both items are bought, then the prefs and the static flag are cleared, so only the
			// store still holds them when the main menu loads.
			SoomlaStore.CompletePurchaseForTest("no_ads_ID");
			SoomlaStore.CompletePurchaseForTest("hot_rod_car_ID");
			PlayerPrefs.DeleteAll();
			MyUnityIAPManager.paidToRemoveAds = false;
			game.Run("load 1");
			GameObject tick = Session.FindAny("Scripts").GetComponent<SettingsMenu>().restorePurchasesTickObj;
			GarageManager garage = Session.FindAny("Scripts").GetComponent<GarageManager>();
			Assert.False(garage.selectableCars[Scenes.hotRod].purchased);

			Application.internetReachability = NetworkReachability.NotReachable;
			game.Run("send Scripts RestorePurchasesPressed");
			Assert.True(Active("UI Root/Panel_NoInternetPopUp"));
			Assert.False(tick.activeSelf);
			Assert.False(MyUnityIAPManager.paidToRemoveAds);

			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			// Online, restore writes both prefs back to 1, sets the flag and updates the shop
			// ticks and the garage car loaded as locked.
			game.Run("send Scripts RestorePurchasesPressed");
			Assert.True(tick.activeSelf);
			Assert.True(MyUnityIAPManager.paidToRemoveAds);
			Assert.Equal(1, PlayerPrefs.GetInt("Remove_Ads_Purchased"));
			Assert.Equal(1, PlayerPrefs.GetInt("Car_Hot_Rod_Purchased"));
			Assert.True(Active("Remove_Ads_Item/Sprite_Tick"));
			Assert.True(Active("Hot_Rod_Item/Sprite_Tick"));
			Assert.True(garage.selectableCars[Scenes.hotRod].purchased);
			Assert.Equal(Color.white, garage.selectableCars[Scenes.hotRod].carSprite.color);
		}
	}

	// A ready ad stops time while it plays; the callback restarts it and tells GameOver
	[Fact]
	public void ReadyAdStopsTimeThenTellsGameOverAndEveryFifthShowsRemoveAdsPopup()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			// Starting at 3, the first ad raises the counter to 4 with no popup; the second is the
			// fifth, so it opens the remove-ads popup and resets the counter to 0.
			PlayerPrefs.SetInt("AdsSeenCounter", 3);
			GameOver gameOver = Session.FindAny("Scripts").GetComponent<GameOver>();

			// ShowAd with false is logged as a _Gameplay callback and counts one ad as shown.
			game.Run("send UnityAdsManager ShowAd false");
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(1, Advertisement.shown);
			game.Run("wait 1.1");
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("GA event: Game_Event/Video_Ad_Callback/Finished_Gameplay/0", Hits());
			Assert.Equal(4, PlayerPrefs.GetInt("AdsSeenCounter"));
			Assert.False(Active("UI Root/Panel_RemoveAdsPopUp"));
			// GameOver shows its panel only after a further 1.5 s.
			game.Run("wait 1.5");
			Assert.True(gameOver.gameOverPanel.gameObject.activeSelf);

			// The next show reports Skipped, logged as Skipped_Gameplay.
			Advertisement.result = ShowResult.Skipped;
			game.Run("send UnityAdsManager ShowAd false");
			game.Run("wait 1.1");
			Assert.Contains("GA event: Game_Event/Video_Ad_Callback/Skipped_Gameplay/0", Hits());
			Assert.True(Active("UI Root/Panel_RemoveAdsPopUp"));
			Assert.Equal(0, PlayerPrefs.GetInt("AdsSeenCounter"));
		}
	}

	// a finished reward ad spins the prize wheel
	[Fact]
	public void FinishedRewardAdSpinsThePrizeWheel()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			// DoUseWheelPressed asks for a reward ad; the finished answer moves the wheel to its
			// second screen.
			game.Run("send Scripts DoUseWheelPressed");
			Assert.Equal(0f, Time.timeScale);
			game.Run("wait 1.1");
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("GA event: Game_Event/Video_Ad_Callback/Finished_Reward/0", Hits());
			Assert.True(Session.FindAny("Scripts").GetComponent<PrizeWheel>().screen2Parent.activeSelf);
			// A reward ad leaves AdsSeenCounter at its default of 0.
			Assert.Equal(0, PlayerPrefs.GetInt("AdsSeenCounter", 0));
		}
	}

	// without ads or a connection the caller hears false at once; a reward ad also shows the popup
	[Fact]
	public void UnavailableAdTellsTheCallerFalse()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			PrizeWheel wheel = Session.FindAny("Scripts").GetComponent<PrizeWheel>();

			Application.internetReachability = NetworkReachability.NotReachable;
			game.Run("send Scripts DoUseWheelPressed");
			Assert.True(Active("UI Root/Panel_NoInternetPopUp"));
			Assert.False(wheel.screen2Parent.activeSelf);

			// the wheel heard false, so the next press asks again
			Session.FindAny("UI Root/Panel_NoInternetPopUp").SetActive(false);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			// Online but with ads not initialized, the reward request still fails and the popup
			// reopens.
			Advertisement.initialized = false;
			game.Run("send Scripts DoUseWheelPressed");
			Assert.True(Active("UI Root/Panel_NoInternetPopUp"));
			Session.FindAny("UI Root/Panel_NoInternetPopUp").SetActive(false);

			// The gameplay ad fails quietly: time is not stopped, no popup opens, nothing is
			// shown, and game over still follows after 1.5 s.
			game.Run("send UnityAdsManager ShowAd false");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(Active("UI Root/Panel_NoInternetPopUp"));
			game.Run("wait 1.5");
			Assert.True(Session.FindAny("Scripts").GetComponent<GameOver>().gameOverPanel.gameObject.activeSelf);
			Assert.Equal(0, Advertisement.shown);
		}
	}

	// a zone that never gets ready times out after about a second and tells the caller false
	[Fact]
	public void AdThatNeverGetsReadyTimesOutInTheGameScene()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			// The zone never reports ready: after 0.5 s no callback is logged, and by 1.2 s the
			// request has given up with time at 1 and no ad shown.
			Advertisement.ready = false;
			game.Run("send Scripts DoUseWheelPressed");
			game.Run("wait 0.5");
			Assert.DoesNotContain(Hits(), h => h.Contains("Video_Ad_Callback"));
			game.Run("wait 0.7");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0, Advertisement.shown);

			// the wheel heard false, so a second press asks again
			Advertisement.ready = true;
			game.Run("send Scripts DoUseWheelPressed");
			// Once ready, the ad shows at once with no wait.
			Assert.Equal(1, Advertisement.shown);
		}
	}
}
