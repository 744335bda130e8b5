/*
 * Sets up in-app purchases through the Soomla store. MyStoreAssets declares the coin currency,
 * four coin packs and two lifetime goods. MyUnityIAPManager subscribes to store events, starts
 * purchases and reflects results in the shop UI and PlayerPrefs. Its state is static, so callbacks
 * can run from any scene, while the one MonoBehaviour instance persists across scenes and re-finds
 * the shop widgets on each load. Init must run before BuyItem, and InitThenBuy queues a purchase
 * that the initialization callback performs; ownership of the two goods is mirrored in PlayerPrefs
 * flags that this code only ever sets to 1.
 */
using System;
using UnityEngine;
using Soomla;
using Soomla.Store;
using System.Collections.Generic;

namespace Soomla.Store.Example
{
	// The SOOMLA Assets Model.
	// This is the place you'll define all of your game's economy specifications.
	public class MyStoreAssets : IStoreAssets 
	{
		
		
		
		
		
		// Virtual Currencies
		public static VirtualCurrency 		COIN_CURRENCY					= new VirtualCurrency(
			"Coin",                						// Name
			"Coin currency", 								// Description
			"coin_currency_ID"                  	           	// Item ID
			);
		
		// Virual Currency Packs (these are bought with real money)
		public static VirtualCurrencyPack 	ONE_HUND_COIN_PACK	= new VirtualCurrencyPack(
			"100 Coins",                                  		// Name
			"100 coin currency units",                    		// Description
			"coins_100_ID",                               		// Item ID
			100,                                          		// Number currency granted
			"coin_currency_ID",                  	          	// ID of currency
			new PurchaseWithMarket("one_hundred_coins",0.79)	// Price Model
			);
		
		/// <summary>
		/// Each pack carries two IDs. The item ID is what BuyItem passes to StoreInventory, and the
		/// market product ID inside PurchaseWithMarket is what onMarketItemsRefreshFinished matches
		/// to cache a price. Renaming either one must be mirrored there.
		/// </summary>
		public static VirtualCurrencyPack 	FIVE_HUND_COIN_PACK	= new VirtualCurrencyPack(
			"500 Coins",                                  		// Name
			"500 coin currency units",                    		// Description
			"coins_500_ID",                               		// Item ID
			500,                                          		// Number currency granted
			"coin_currency_ID",                  	          	// ID of currency
			new PurchaseWithMarket("five_hundred_coins", 1.49)	// Price Model
			);
		
		public static VirtualCurrencyPack 	ONE_THOUSAND_COIN_PACK	= new VirtualCurrencyPack(
			"1000 Coins",                                  		// Name
			"1000 coin currency units",                    		// Description
			"coins_1000_ID",                               		// Item ID
			1000,                                          		// Number currency granted
			"coin_currency_ID",                  	          	// ID of currency
			new PurchaseWithMarket("one_thousand_coins", 2.29)	// Price Model
			);

		public static VirtualCurrencyPack 	TWO_THOUSAND_FIVE_HUNDRED_COIN_PACK	= new VirtualCurrencyPack(
			"2500 Coins",                                  		// Name
			"2500 coin currency units",                    		// Description
			"coins_2500_ID",                               		// Item ID
			2500,                                          		// Number currency granted
			"coin_currency_ID",                  	          	// ID of currency
			new PurchaseWithMarket("two_thousand_five_hundred_coins", 3.99)	// Price Model
			);
		
		// Virtual goods
		// LTVG: Non-Consumable, Un-equippable

		public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
            "No Ads",                                            	// Name
			"No More Ads!",         								// Description
			"no_ads_ID",                                		// Item ID
			new PurchaseWithMarket("no_ads_product",1.49)		// Purchase type
		);

		/// <summary>
		/// onGoodBalanceChanged matches goods by Name, so "No Ads" and "Hot Rod Car" must stay in
		/// step with the cases there.
		/// </summary>
		public static VirtualGood HOT_ROD_LTVG = new LifetimeVG(
            "Hot Rod Car",                                            	// Name
			"Get the hot rod car!",         								// Description
			"hot_rod_car_ID",                                		// Item ID
			new PurchaseWithMarket("hot_rod_car", 2.29)		// Purchase type
            );
		
		public int GetVersion() 
		{
			return 0;
		}
		public VirtualCurrency[] GetCurrencies() 
		{
			return new VirtualCurrency[]{COIN_CURRENCY};
		}
		public  VirtualGood[] GetGoods() 
		{
			return new VirtualGood[]{NO_ADS_LTVG, HOT_ROD_LTVG};
		}
		public VirtualCurrencyPack[] GetCurrencyPacks()
		{
			return new VirtualCurrencyPack[]{ONE_HUND_COIN_PACK, FIVE_HUND_COIN_PACK, ONE_THOUSAND_COIN_PACK, TWO_THOUSAND_FIVE_HUNDRED_COIN_PACK};
		}
		public VirtualCategory[] GetCategories() {
			return new VirtualCategory[]{};
		}	
	}
	
	public class MyUnityIAPManager : MonoBehaviour
	{
		/// <summary>
		/// Each value maps to an item ID in BuyItem and to a cached price in GetPrice, so a new
		/// value needs a case in both.
		/// </summary>
		public enum Purchasable {oneHundredCoins, fiveHundredCoins, oneThousandCoins, removeAds, hotRodCar, twoThousandFiveHundredCoins};
		public static bool initialised = false;
		public static bool paidToRemoveAds;

		/// <summary>
		/// The purchase queued by InitThenBuy; buyAfterInit stays true until
		/// ResetItemToBuyAfterInit clears it.
		/// </summary>
		static Purchasable itemToBuyAfterInit;
		
		static bool buyAfterInit;
		
		/// <summary>
		/// Shop widgets of the current scene, found again in OnLevelWasLoaded because each scene
		/// has its own copies. Callbacks that touch them need a shop scene to be loaded.
		/// </summary>
		static LifetimePurchaseShopItem removeAdsItem;
		static LifetimePurchaseShopItem hotRodItem;
		
		/// <summary>
		/// Localized price strings from the last market refresh; they stay null until
		/// onMarketItemsRefreshFinished sets them.
		/// </summary>
		static string oneHundredCoinsPrice;
		static string fiveHundredCoinsPrice;
		static string oneThousandCoinsPrice;
		static string removeAdsPrice;
		static string hotRodCarPrice;
		static string twoThousandFiveHundredCoinsPrice;
		
		public static bool gotItemList;

		public static bool IsInitialized()
		{
			return initialised;
		}
		
		void Awake()
		{
			// Keeps this object across scene loads so that OnLevelWasLoaded runs for each later
			// scene.
			DontDestroyOnLoad(this.gameObject);
			if(PlayerPrefs.GetInt("Remove_Ads_Purchased", 0) > 0)
			{
				paidToRemoveAds = true;
			}
		}
		
		void OnLevelWasLoaded(int level)
		{
			// Only scenes after Loading in the Levels order look for a shop. MainMenu and Game
			// hold it at different paths under UI Root, and any other such scene leaves
			// shopScrollView null.
			if(level > (int)Levels.Loading)
			{
				Transform shopScrollView = null;
				if(level == (int)Levels.MainMenu)
				{
					shopScrollView = GameObject.Find("UI Root").transform.Find("Panel").transform.Find("Panel_Shop").transform.Find("Panel_ShopScrollView");
				}
				else if(level == (int)Levels.Game)
				{
					shopScrollView = GameObject.Find("UI Root").transform.Find("Panel_Shop").transform.Find("Panel_ShopScrollView");
				}
				
				removeAdsItem = shopScrollView.Find("Remove_Ads_Item").GetComponent<LifetimePurchaseShopItem>();
				hotRodItem = shopScrollView.Find("Hot_Rod_Item").GetComponent<LifetimePurchaseShopItem>();
				
				if(paidToRemoveAds)
				{
					removeAdsItem.Purchased();
				}
				
				// A bought hot rod also gets its car sprite tinted white, the same step taken in
				// onGoodBalanceChanged and RestorePurchases.
				if(PlayerPrefs.GetInt("Car_Hot_Rod_Purchased", 0) > 0)
				{
			
					hotRodItem.Purchased();
					hotRodItem.transform.Find("sprite_car").GetComponent<UISprite>().color = Color.white;
				}
			}
		}
		
		
		public static void Init() 
		{
			// Each call adds every handler again, so calling Init twice makes each event run its
			// handler twice.
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
			StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
			StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
			StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
			StoreEvents.OnMarketPurchase += onMarketPurchase;
			StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
			StoreEvents.OnMarketRefund += onMarketRefund;
			StoreEvents.OnMarketItemsRefreshStarted += onMarketItemsRefreshStarted;
			StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
			StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
			StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
			StoreEvents.OnItemPurchased += onItemPurchased;
			StoreEvents.OnGoodEquipped += onGoodEquipped;
			StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
			StoreEvents.OnGoodUpgrade += onGoodUpgrade;
			StoreEvents.OnBillingSupported += onBillingSupported;
			StoreEvents.OnBillingNotSupported += onBillingNotSupported;
			StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
			
			// The store's initialized event then sets initialised and performs any queued
			// purchase.
			SoomlaStore.Initialize(new MyStoreAssets());
		}
		
		// Callbacks
		
		public static void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
		{
			Debug.Log("Currency balance changed");
			Debug.Log(amountAdded + " " + virtualCurrency.Name + " added, balance = " + balance);


			// Coins are credited through whichever scene manager is loaded; in any other scene
			// only the analytics event below is logged.
			if(Application.loadedLevel == (int)Levels.MainMenu)
			{
				GameObject.Find("Scripts").GetComponent<MainMenuManager>().CoinsAdded(amountAdded);
			}
			else if(Application.loadedLevel == (int)Levels.Game)
			{
				GameObject.Find("Scripts").GetComponent<CoinManager>().CoinsAdded(amountAdded);
			}

			// The label carries the amount, so 500 coins gives 500_Coins_Bought.
			GoogleAnalyticsManager.LogEvent("Transaction_Success", amountAdded.ToString() + "_Coins_Bought");
		}
		
		// Good Balance changed
		public static void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
		{
			Debug.Log("Goods balance changed");
			Debug.Log(amountAdded + " " + good.Name + " added, balance = "  + balance);

			int currentLevelLoaded = Application.loadedLevel;


			// Only an increase unlocks anything; a zero or negative change does nothing.
			if(amountAdded > 0)
			{
				switch(good.Name)
				{
					case "No Ads":
					{
						Debug.Log("Successfully paid to remove ads");
						PlayerPrefs.SetInt("Remove_Ads_Purchased", 1);
						paidToRemoveAds = true;
						// UI updates need the cached shop widgets, so they run only after Loading.
						// The PlayerPrefs flag is written regardless, and OnLevelWasLoaded reads
						// it on later loads.
						if(currentLevelLoaded > (int)Levels.Loading)
						{
							removeAdsItem.Purchased();

							if(currentLevelLoaded == (int)Levels.Game)
							{
								// In the Game scene the game-over buttons are set up again and the
								// remove-ads popup is hidden.
								GameObject.Find("Scripts").GetComponent<GameOver>().SetUpGameOverButtons();
								GameObject.Find("UI Root").transform.Find("Panel_RemoveAdsPopUp").gameObject.SetActive(false);
							}
						}

						GoogleAnalyticsManager.LogEvent("Transaction_Success", "Remove_Ads_Bought");
						break;
					}
					case "Hot Rod Car":
					{
						// PAID FOR HOT ROD CAR - SHOW IN SHOP, ENABLE IN GARAGE SELECTION
						Debug.Log("Successfully paid for the hot rod car");
						PlayerPrefs.SetInt("Car_Hot_Rod_Purchased", 1);
						if(currentLevelLoaded > (int)Levels.Loading)
						{
							hotRodItem.Purchased();
							hotRodItem.transform.Find("sprite_car").GetComponent<UISprite>().color = Color.white;

							if(currentLevelLoaded == (int)Levels.MainMenu)
							{
								// In the main menu the garage is told the hot rod's index.
								GameObject.Find("Scripts").GetComponent<GarageManager>().CarIAPComplete(GarageManager.GetHotRodIndex());
							}
						}

						
						GoogleAnalyticsManager.LogEvent("Transaction_Success", "Hot_Rod_Car_Bought");
						break;
					}
				}
			}
		}
		
		// SoomlaStore Initialized
		public static void onSoomlaStoreInitialized() 
		{
			Debug.Log("IAP Store initialised");
			initialised = true;

			// The queued purchase runs before the inventory check below.
			if(buyAfterInit)
			{
				BuyItem(itemToBuyAfterInit);
			}

			// Brings PlayerPrefs in line with the store's inventory: a good held in the store but
			// not flagged locally is flagged now. A flag already set is never cleared, and no shop
			// UI is touched here.
			if(StoreInventory.GetItemBalance("no_ads_ID") > 0 && PlayerPrefs.GetInt("Remove_Ads_Purchased", 0) < 1)
			{
				Debug.Log("Setting playerpref for no ads purchase");
				PlayerPrefs.SetInt("Remove_Ads_Purchased", 1);
				paidToRemoveAds = true;
			}
			if(StoreInventory.GetItemBalance("hot_rod_car_ID") > 0 && PlayerPrefs.GetInt("Car_Hot_Rod_Purchased", 0) < 1)
			{
				Debug.Log("Setting playerpref for hot rod purchase");
				PlayerPrefs.SetInt("Car_Hot_Rod_Purchased", 1);
			}
		}
		
		// Market Items List Refresh Finished
		public static void onMarketItemsRefreshFinished(List<MarketItem> items) 
		{
			Debug.Log("Market items refresh operation completed successfully");
			
			// Keys are the market product IDs from the PurchaseWithMarket models, and items with
			// other IDs are ignored.
			foreach(MarketItem item in items)
			{
                switch (item.ProductId)
                {
                    case "one_hundred_coins":
                        oneHundredCoinsPrice = item.MarketPriceAndCurrency;
                        break;
                    case "five_hundred_coins":
                        fiveHundredCoinsPrice = item.MarketPriceAndCurrency;
                        break;
                    case "one_thousand_coins":
                        oneThousandCoinsPrice = item.MarketPriceAndCurrency;
                        break;
                    case "no_ads_product":
                        removeAdsPrice = item.MarketPriceAndCurrency;
                        break;
                    case "hot_rod_car":
                        hotRodCarPrice = item.MarketPriceAndCurrency;
                        break;
                    case "two_thousand_five_hundred_coins":
                        twoThousandFiveHundredCoinsPrice = item.MarketPriceAndCurrency;
                        break;
                }
			}

			gotItemList = true;

			// With a scene after Loading open, the shop labels are refreshed at once from the new
			// prices.
			if(Application.loadedLevel > (int)Levels.Loading)
			{
				GameObject.Find("Scripts").GetComponent<ShopManager>().UpdateLabels();
			}
		}
		
		// Market Purchase Started
		public static void onMarketPurchaseStarted(PurchasableVirtualItem pvi) 
		{
			// This and the remaining event handlers up to onUnexpectedStoreError only write to the
			// log.
			Debug.Log("Market purchase started");
		}
		
		// Market Purchase Completed Successfully
		public static void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) 
		{
			Debug.Log("Market purchase completed successfully");
		}
		
		// Market Purchase Was Cancelled By User
		public static void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) 
		{
			Debug.Log("Market purchase cancelled by user");
		}
		
		// Market Refund Completed Successfully
		public static void onMarketRefund(PurchasableVirtualItem pvi) 
		{
			Debug.Log("Market refund completed successfully");
		}
		
		// Market Items Refresh Started
		public static void onMarketItemsRefreshStarted() {
			Debug.Log("Market items refresh operation started");
		}
		
		// Restore Transactions Started
		public static void onRestoreTransactionsStarted() {
			Debug.Log("Restore transactions operation started");
		}
		
		// Restore Transactions Finished
		public static void onRestoreTransactionsFinished(bool success) {
			string completedSuccessString = success ? "successfully" : "UNsuccessfully";
			Debug.Log("Restore transactions operation completed " + completedSuccessString);
		}
		
		// Item Purchase Started
		public static void onItemPurchaseStarted(PurchasableVirtualItem pvi) {
			Debug.Log("Item purchase operation started");
		}
		
		// Item Purchase Completed Successfully
		public static void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
			Debug.Log("Item purchase operation completed successfully");
		}
		
		// Good Equipped
		public static void onGoodEquipped(EquippableVG good)	{

			Debug.Log("Virtual good equipping operation completed successfully");
		}
		
		// Good Unequipped
		public static void onGoodUnequipped(EquippableVG good) {

			Debug.Log("Virtual good un-equipping operation completed successfully");
		}
		
		// Good Upgraded		
		public static void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {
			
			Debug.Log("Virtual good upgrading operation completed successfully");
		}
		
		// Billing is Suppored
		public static void onBillingSupported() {
			Debug.Log("Billing supported");
		}
		
		// Billing is Not-suppored
		public static void onBillingNotSupported() {
			Debug.Log("Billing not supported");
		}
		
		// Unexpected Store Error
		public static void onUnexpectedStoreError(int errorCode) {
			
			Debug.Log("Unexpected store error code " + errorCode);
		}
		
		public static void BuyItem(Purchasable itemToBuy)
		{
            // These are store item IDs, not market product IDs. Every enum value has a case, so
            // productID stays empty only for a value cast from outside the enum.
            string productID = "";

            switch (itemToBuy)
			{
                case Purchasable.oneHundredCoins:
                    {
                        productID = "coins_100_ID";
                        break;
                    }
                case Purchasable.fiveHundredCoins:
                    {
                        productID = "coins_500_ID";
                        break;
                    }
                case Purchasable.oneThousandCoins:
                    {
                        productID = "coins_1000_ID";
                        break;
                    }
                case Purchasable.removeAds:
                    {
                        productID = "no_ads_ID";
                        break;
                    }
                case Purchasable.hotRodCar:
                    {
                        productID = "hot_rod_car_ID";
                        break;
                    }
                case Purchasable.twoThousandFiveHundredCoins:
                    {
                        productID = "coins_2500_ID";
                        break;
                    }
			}
			
			// Any exception from StoreInventory.BuyItem is logged and not rethrown, so callers get
			// no failure signal.
			try 
			{
                Debug.Log("Attempt to purchase");
                StoreInventory.BuyItem(productID);
			}
			catch(Exception e) 
			{
                Debug.Log("Attempt to purchase FAILED: " + e.Message);
			}
		}
		
		
		/// <summary>
		/// Queues the item and then starts Init, and onSoomlaStoreInitialized buys it once the
		/// store reports it is ready.
		/// </summary>
		public static void InitThenBuy(Purchasable itemToBuy)
		{
			buyAfterInit = true;
			itemToBuyAfterInit = itemToBuy;
			Init();
		}

		public static void ResetItemToBuyAfterInit()
		{
			buyAfterInit = false;
		}

		/// <summary>
		/// Returns the cached market string, which is null until the refresh callback has run;
		/// gotItemList tells whether it has.
		/// </summary>
		public static string GetPrice(Purchasable itemType)
		{
			string priceString = string.Empty;
			
			switch(itemType)
			{
				case Purchasable.oneHundredCoins:
				{
					priceString = oneHundredCoinsPrice;
					break;
				}
				case Purchasable.fiveHundredCoins:
				{
					priceString = fiveHundredCoinsPrice;
					break;
				}
				case Purchasable.oneThousandCoins:
				{
					priceString = oneThousandCoinsPrice;
					break;
				}
				case Purchasable.removeAds:
				{
					priceString = removeAdsPrice;
					break;
				}
				case Purchasable.hotRodCar:
				{
					priceString = hotRodCarPrice;
					break;
				}
				case Purchasable.twoThousandFiveHundredCoins:
				{
					priceString = twoThousandFiveHundredCoinsPrice;
					break;
				}
			}

			return priceString;
		}
		
		public static void RestorePurchases()
		{
			// Reads the balances already in StoreInventory rather than starting a restore
			// operation, and does so only with a connection. Offline it shows a popup, and
			// SettingsMenu is not told.
			if(InternetStateManager.HaveInternetConnection())
			{
				if(StoreInventory.GetItemBalance("no_ads_ID") > 0 && PlayerPrefs.GetInt("Remove_Ads_Purchased", 0) < 1)
				{
					Debug.Log("User has already paid to remove ads");
					PlayerPrefs.SetInt("Remove_Ads_Purchased", 1);
					paidToRemoveAds = true;
					removeAdsItem.Purchased();
				}
				if(StoreInventory.GetItemBalance("hot_rod_car_ID") > 0 && PlayerPrefs.GetInt("Car_Hot_Rod_Purchased", 0) < 1)
				{
					Debug.Log("Setting playerpref for hot rod purchase");
					PlayerPrefs.SetInt("Car_Hot_Rod_Purchased", 1);
					hotRodItem.Purchased();
					hotRodItem.transform.Find("sprite_car").GetComponent<UISprite>().color = Color.white;
					// Needs the loaded scene's Scripts object to carry a GarageManager here and a
					// SettingsMenu below.
					GameObject.Find("Scripts").GetComponent<GarageManager>().RefreshGarage();
				}


				GameObject.Find("Scripts").GetComponent<SettingsMenu>().RestorePurchasesComplete();
			}
			else
			{
				InternetStateManager.ShowNoInternetPopUp();
			}
		}
		
	}
}
