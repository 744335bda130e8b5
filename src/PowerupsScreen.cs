/*
 * Drives the pre-run powerups panel. Start loads each powerup's stored count from PlayerPrefs and
 * shows its button as OFF when it has stock, or as a buy button when it is empty. Pressing a
 * button either flips it between ON and OFF or, with no stock, opens that powerup's buy options. A
 * purchase then runs through PurchaseButtonPressed and PurchaseYesPressed, which share
 * currBuyOptionsIndex, currPrice and currNumBuying. PlayPressed copies the ON flags into CarScript
 * statics, takes one of each used powerup from storage and starts play; a rate prompt can replace
 * the powerups content until it is answered.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class PowerupsScreen : MonoBehaviour 
{
	/// <summary>
	/// Inspector-set widgets and the PlayerPrefs key for one powerup; numAvailable mirrors the
	/// stored count, and on tracks whether the button shows ON.
	/// </summary>
	[System.Serializable]
	public class PowerupStuff
	{		
		public UILabel numAvailableLabel;
		public UIButton buttonScript;
		public UISprite buttonSprite;
		public UILabel onOffLabel;
		public GameObject buyObjParent;
		public GameObject buyOptionsObj;
		public string powerupName;
		public string numAvailPlayerPrefKey;
		[HideInInspector]
		public int numAvailable;
		[HideInInspector]
		public bool on;
	}

	/// <summary>
	/// Order matters: index 0 is shield, 1 boost, 2 magnet, as assumed by the analytics switches,
	/// CarScript flags and GetCurrentPowerupName. Index 3 is reserved for the bundle.
	/// </summary>
	public PowerupStuff[] powerups;

	public Color greenNormalColour;
	public Color greenPressedColor;
	public Color redNormalColour;
	public Color redPressedColour;
	public Color orangeNormalColour;
	public Color orangePressedColour;

	public GameObject powerupsPanelObj;
	public UILabel coinsLabel;
	public GameObject startHelpPanelObj;
	
	public GameObject notEnoughCoinsPanelObj;
	public GameObject purchaseConfirmPanelObj;
	public UILabel notEnoughCoinsLabel;
	public UILabel purchaseConfirmLabel;

	public GameObject notEnoughCoinsWhiteBG;
	public GameObject powerupsHomeObj;
	public GameObject whiteBGObj;

	public GameObject shopPanelObj;

	private GameManager managerScript;
	/// <summary>
	/// Index of the powerup whose buy options are open, or 3 for the bundle; the purchase, back and
	/// analytics methods all read it, so it must be set before they run.
	/// </summary>
	private int currBuyOptionsIndex;
	/// <summary>
	/// Price and quantity captured by PurchaseButtonPressed and applied later by PurchaseYesPressed
	/// once the player confirms.
	/// </summary>
	private int currPrice;
	private int currNumBuying;

	private CoinManager coinManager;

	public GameObject powerupsContentObject;
	public GameObject rateContentObject;
	public UITexture rateUITexture;
	public Texture iosRateTexture;
	public Texture androidRateTexture;

	private UIScrollView shopScrollView;

	void Start () 
	{
		// During a bonus level only the panel is hidden, and managerScript, coinManager and
		// shopScrollView stay unset.
		if(!BonusLevel.playingBonusLevel)
		{
			GoogleAnalyticsManager.LogScreenView("Powerups");
			
			managerScript = GetComponent<GameManager>();
			coinManager = GetComponent<CoinManager>();
			
			shopScrollView = shopPanelObj.transform.Find("Panel_ShopScrollView").GetComponent<UIScrollView>();
				
			for(int i = 0; i < powerups.Length; i++)
			{
				int num = PlayerPrefs.GetInt(powerups[i].numAvailPlayerPrefKey, 0);
				powerups[i].numAvailable = num;
				powerups[i].numAvailableLabel.text = num.ToString();
				
				// Stocked powerups start OFF, so a powerup is used only if the player switches it
				// on.
				if(num > 0)
				{
					SetButtonState(i, ButtonState.off);
				}
				else
				{
					SetButtonState(i, ButtonState.buy);
				}
			}
			
			// The rate prompt shows only when the death counter equals the threshold exactly and
			// rateNever is still 0; otherwise the normal powerups content appears.
			if(GameOver.rateCount == GameOver.numDeathsForRate
				 && PlayerPrefs.GetInt("rateNever", 0) == 0)
			{
				rateUITexture.mainTexture = androidRateTexture;
				rateContentObject.SetActive(true);
			}
			else
			{
				powerupsContentObject.SetActive(true);
			}
		}
		else
		{
			powerupsPanelObj.SetActive(false);
		}
	}

	private enum ButtonState { on, off, buy }

	/// <summary>
	/// Applies one of three looks. ON is green and OFF is red; both show the label and hide the buy
	/// group. Buy is orange, shows the buy group and leaves the on flag as it was.
	/// </summary>
	private void SetButtonState(int index, ButtonState setState)
	{
		switch (setState) 
		{	
			case ButtonState.on:
				powerups[index].buyObjParent.SetActive(false);
				powerups[index].onOffLabel.gameObject.SetActive(true);
				powerups[index].on = true;
				powerups[index].buttonScript.defaultColor = greenNormalColour;
				powerups[index].buttonScript.hover = greenPressedColor;
				powerups[index].buttonScript.pressed = greenPressedColor;
				powerups[index].buttonSprite.color = greenNormalColour;
				powerups[index].onOffLabel.text = "ON";
			break;
			case ButtonState.off:
				powerups[index].buyObjParent.SetActive(false);
				powerups[index].onOffLabel.gameObject.SetActive(true);
				powerups[index].on = false;
				powerups[index].buttonScript.defaultColor = redNormalColour;
				powerups[index].buttonScript.hover = redPressedColour;
				powerups[index].buttonScript.pressed = redPressedColour;
				powerups[index].buttonSprite.color = redNormalColour;
				powerups[index].onOffLabel.text = "OFF";
			break;		
			case ButtonState.buy:
				powerups[index].onOffLabel.gameObject.SetActive(false);
				powerups[index].buyObjParent.SetActive(true);
				powerups[index].buttonScript.defaultColor = orangeNormalColour;
				powerups[index].buttonScript.hover = orangePressedColour;
				powerups[index].buttonScript.pressed = orangePressedColour;
				powerups[index].buttonSprite.color = orangeNormalColour;
			break;
		}
	}

	/// <summary>
	/// With stock, flips between ON and OFF. With none, it logs a screen view for indices 0 to 2,
	/// swaps the home view for that powerup's buy options and remembers the index for the purchase
	/// that follows.
	/// </summary>
	private void ButtonPressed(int index)
	{
		if(powerups[index].numAvailable > 0)
		{
			SetButtonState(index, powerups[index].on ? ButtonState.off : ButtonState.on);
		}
		else
		{
			switch(index)
			{
				case 0:
					GoogleAnalyticsManager.LogScreenView("Shield_Buy_Menu");	
				break;
				case 1:
					GoogleAnalyticsManager.LogScreenView("Boost_Buy_Menu");
				break;
				case 2:
					GoogleAnalyticsManager.LogScreenView("Magnet_Buy_Menu");
				break;
			}
			
			powerupsHomeObj.SetActive(false);
			powerups[index].buyOptionsObj.SetActive(true);
			currBuyOptionsIndex = index;
		}
	}

	/// <summary>
	/// The white background stays hidden while either dialog is up and comes back through
	/// PurchaseNoPressed or NotEnoughCoinsOKPressed.
	/// </summary>
	public void PurchaseButtonPressed(int price, int numBuying)
	{
		currPrice = price;
		currNumBuying = numBuying;

		whiteBGObj.SetActive(false);

		if(price > coinManager.GetNumCoins())
		{
			notEnoughCoinsPanelObj.SetActive(true);
			// The plural comes from a suffix: buying 1 shows the name as it is, while buying 5
			// adds "S".
			notEnoughCoinsLabel.text = "NOT ENOUGH COINS TO BUY\n" + numBuying.ToString() + " " + powerups[currBuyOptionsIndex].powerupName + (numBuying > 1 ? "S" : string.Empty);
		}
		else
		{
			purchaseConfirmPanelObj.SetActive(true);
			purchaseConfirmLabel.text = "ARE YOU SURE YOU WANT TO BUY\n" + numBuying.ToString() + " " + powerups[currBuyOptionsIndex].powerupName + (numBuying > 1 ? "S" : string.Empty) + "?";
		}
	}
	
	public void PurchaseYesPressed()
	{
		// Indices 0 to 2 are single powerups; 3, set only by BuyBundlePressed, is the bundle.
		if(currBuyOptionsIndex < 3)
		{
			// With currNumBuying 5 on the shield index, this logs "Buy_5_Shields".
			GoogleAnalyticsManager.LogButtonPress("Buy_" + currNumBuying.ToString() + "_" + GetCurrentPowerupName() + (currNumBuying > 1 ? "s" : string.Empty));
		
			coinManager.PowerupPurchased(currPrice);
		
			// The in-memory count and the PlayerPrefs value are updated together so the label, the
			// button state and the next launch agree.
			powerups[currBuyOptionsIndex].numAvailable += currNumBuying;
			PlayerPrefs.SetInt(powerups[currBuyOptionsIndex].numAvailPlayerPrefKey, powerups[currBuyOptionsIndex].numAvailable);
			
			// Closes the confirm dialog and restores the white background before the buy options
			// are hidden and the home view returns.
			PurchaseNoPressed();
			powerups[currBuyOptionsIndex].buyOptionsObj.SetActive(false);
			powerupsHomeObj.SetActive(true);
			
			SetButtonState(currBuyOptionsIndex, ButtonState.on);
						
			powerups[currBuyOptionsIndex].numAvailableLabel.text = powerups[currBuyOptionsIndex].numAvailable.ToString();
		}
		else
		{
			GoogleAnalyticsManager.LogButtonPress("Buy_Powerup_Bundle");
		
			// The bundle has a fixed price of 400 coins, the same figure BuyBundlePressed checks,
			// and adds 10 to each of the first three powerups, switching all of them ON.
			coinManager.PowerupPurchased(400);

			for(int i = 0; i < 3; i++)
			{
				powerups[i].numAvailable += 10;
				PlayerPrefs.SetInt(powerups[i].numAvailPlayerPrefKey, powerups[i].numAvailable);
			
				SetButtonState(i, ButtonState.on);
				powerups[i].numAvailableLabel.text = powerups[i].numAvailable.ToString();
			}

			purchaseConfirmPanelObj.SetActive(false);
		}
	}
	
	public void PurchaseNoPressed()
	{
		whiteBGObj.SetActive(true);
		purchaseConfirmPanelObj.SetActive(false);
	}

	public void NotEnoughCoinsBuyPressed()
	{
		GoogleAnalyticsManager.LogScreenView("Shop_Powerups");
			
		shopPanelObj.SetActive(true);
		shopScrollView.ResetPosition();
	}

	public void NotEnoughCoinsOKPressed()
	{
		whiteBGObj.SetActive(true);
		notEnoughCoinsPanelObj.SetActive(false);
	}
	
	public void ShieldsPressed()
	{
		ButtonPressed(0);
	}
	
	public void BoostsPressed()
	{
		ButtonPressed(1);
	}
	
	public void MagnetsPressed()
	{
		ButtonPressed(2);
	}

	public void BackPressed()
	{
		GoogleAnalyticsManager.LogScreenView("Powerups");
		
		powerups[currBuyOptionsIndex].buyOptionsObj.SetActive(false);
		powerupsHomeObj.SetActive(true);
	}

	/// <summary>
	/// Maps currBuyOptionsIndex to an analytics name; any index outside 0 to 3 gives an empty
	/// string.
	/// </summary>
	private string GetCurrentPowerupName()
	{
		string retString  = string.Empty;
		switch(currBuyOptionsIndex)
		{
			case 0:
				retString = "Shield";
			break;
			case 1:
				retString = "Boost";
			break;
			case 2:
				retString = "Magnet";
			break;
			case 3:
				retString = "Bundle";
			break;
		}
		
		return retString;
	}

	public void BuyMoreCoinsPressed()
	{
		GoogleAnalyticsManager.LogScreenView("Shop_Powerups");
		GoogleAnalyticsManager.LogButtonPress("Buy_More_Coins_" + GetCurrentPowerupName());

		shopPanelObj.SetActive(true);
		shopScrollView.ResetPosition();
	}

	public void BackFromShopPressed()
	{
		// Re-logs the buy menu the player returns to; the bundle index logs no screen view.
		switch(currBuyOptionsIndex)
		{
			case 0:
				GoogleAnalyticsManager.LogScreenView("Shield_Buy_Menu");		
			break;
			case 1:
				GoogleAnalyticsManager.LogScreenView("Boost_Buy_Menu");			
			break;
			case 2:
				GoogleAnalyticsManager.LogScreenView("Magnet_Buy_Menu");		
			break;
		}

		notEnoughCoinsWhiteBG.SetActive(true);
	}
	
	/// <summary>
	/// For each powerup switched on, the stored count drops by one and the usage total grows;
	/// indices 0 to 2 also set the matching CarScript flag and log an On or Off event.
	/// </summary>
	public void PlayPressed()
	{
		int powerupsUsed = 0;
		
		for(int i = 0; i < powerups.Length; i++)
		{
			bool powerupOn = powerups[i].on;
			
			if(powerupOn)
			{
				powerupsUsed++;

				// Only the PlayerPrefs value is reduced; numAvailable keeps its old value, and the
				// panel is hidden at the end of this method.
				PlayerPrefs.SetInt(powerups[i].numAvailPlayerPrefKey, powerups[i].numAvailable - 1);
			}

			switch(i)
			{
				case 0:
					CarScript.usingShieldPwrUp = powerupOn;
					GoogleAnalyticsManager.LogEvent("Shield_Use_State", powerupOn ? "On" : "Off");
				break;
				case 1:
					CarScript.usingBoostPwrUp = powerupOn;
					GoogleAnalyticsManager.LogEvent("Boost_Use_State", powerupOn ? "On" : "Off");
				break;
				case 2:
					CarScript.usingMagnetPwrUp = powerupOn;
					GoogleAnalyticsManager.LogEvent("Magnet_Use_State", powerupOn ? "On" : "Off");
				break;
			}
		}
	
		// Keeps a running total across runs: a stored 4 plus 2 powerups used now gives 6.
		PlayerPrefs.SetInt("PowerupsUsed", PlayerPrefs.GetInt("PowerupsUsed", 0) + powerupsUsed);
		
		// ShowHelp defaults to 1, so the help panel appears before play until that key is set to
		// 0; otherwise play starts through managerScript.
		if(PlayerPrefs.GetInt("ShowHelp", 1) > 0)
		{
			GoogleAnalyticsManager.LogScreenView("Pre_Gameplay_Help");
			startHelpPanelObj.SetActive(true);
		}
		else
			managerScript.ReadyPressed();

		powerupsPanelObj.SetActive(false);
	}

	/// <summary>
	/// No and Yes both set rateNever, so the prompt in Start stops appearing; Later clears it and
	/// resets the stored death count instead.
	/// </summary>
	public void rateNoPressed()
	{
		GoogleAnalyticsManager.LogButtonPress("Rate_No");
		
		rateContentObject.SetActive(false);
		powerupsContentObject.SetActive(true);
		PlayerPrefs.SetInt("rateNever", 1);
	}
	
	public void rateLaterPressed()
	{
		GoogleAnalyticsManager.LogButtonPress("Rate_Later");
		
		rateContentObject.SetActive(false);
		powerupsContentObject.SetActive(true);
		
		PlayerPrefs.SetInt("deathCountRateSave", 0);
		PlayerPrefs.SetInt("rateNever", 0);
	}
	
	public void rateYesPressed()
	{
		GoogleAnalyticsManager.LogButtonPress("Rate_Yes");
	
		Application.OpenURL("market://details?id=com.TalsaTra.SuperCarPlaneGame");
		
		rateContentObject.SetActive(false);
		powerupsContentObject.SetActive(true);
		PlayerPrefs.SetInt("rateNever", 1);
	}

	public void HomePressed()
	{
		GoogleAnalyticsManager.LogButtonPress("Go_Home_Powerups");
		
		SceneManager.LoadScene((int)Levels.MainMenu);
	}
	
	/// <summary>
	/// Checks the fixed 400-coin bundle price first; only when the player can afford it does it set
	/// index 3, which sends PurchaseYesPressed into the bundle branch.
	/// </summary>
	public void BuyBundlePressed()
	{
		if(400 > coinManager.GetNumCoins())
		{
			notEnoughCoinsPanelObj.SetActive(true);
			notEnoughCoinsLabel.text = "NOT ENOUGH COINS TO BUY\nTHE POWERUP BUNDLE";
		}
		else
		{
			currBuyOptionsIndex = 3;
			purchaseConfirmPanelObj.SetActive(true);
			purchaseConfirmLabel.text = "ARE YOU SURE YOU WANT TO BUY\nTHE POWERUP BUNDLE?";
		}
	}
}
