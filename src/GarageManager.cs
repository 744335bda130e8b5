/*
 * Runs the car selection screen, where each car is a row of UI widgets and saved data configured
 * in the inspector. Start reads each car's purchase flag and the saved selection from PlayerPrefs,
 * sets colours and button states, and highlights the chosen car. Pressing a car either selects an
 * owned car or starts the unlock path set by its UnlockType: a coin confirmation panel, an in-app
 * purchase, or an achievements message. The static currConfirming carries the pending car from
 * CarButtonPressed to YesConfirmPressed or BuyMoreCoinsPressed. MakeSelected is the one place that
 * moves the highlight, shows the menu model and saves "SelectedCar".
 */
using UnityEngine;

public class GarageManager : MonoBehaviour {

	[System.Serializable]
	public class SelectableCar {
		public GarageItem garageItemScript;
		public UISprite bgSprite;
		public UITexture carSprite;
		public GameObject priceObj;
		public GameObject selectObj;
		public GameObject tickObj;
		public GameObject tickFadedObj;
		public UISprite buyButton;
		public GameObject upgradeButton;
		public GameObject outlineObj;

		public UILabel priceLabel;


		public string carName;
		public int price;
		public GameObject carMenuModel;

		/// <summary>
		/// Chooses the branch taken both for the price label in SetButtonState and for the unlock
		/// path in CarButtonPressed.
		/// </summary>
		public UnlockType unlockMethod;

		/// <summary>
		/// Read only on the money path, both to show the store price and to start the purchase.
		/// </summary>
		public MyUnityIAPManager.Purchasable itemToPurchase;

		[HideInInspector]
		public bool purchased;//whether or not the car has been bought

		/// <summary>
		/// Only toggles objects: the price, the select button of an owned car, or the tick of the
		/// selected one.
		/// </summary>
		public void SetButtonState (ButtonState state) {
			switch (state) {
			case ButtonState.price:
				priceObj.SetActive (true);
				selectObj.SetActive (false);
				tickObj.SetActive (false);
				//set button price text
				switch (unlockMethod) {
				case UnlockType.coins:
					priceLabel.text = price + "";
					break;
				case UnlockType.money:
					//get price from the IAP manager if it has the item list
					if (MyUnityIAPManager.gotItemList) {
						priceLabel.text = MyUnityIAPManager.GetPrice(itemToPurchase);
					}
					break;
				case UnlockType.achievement:
					// For example, 3 unlocked out of 10 achievements shows "3 of 10".
					priceLabel.text = AchievementsWindow.numAchievementsUnlocked + " of " + Achievements.achievements.Length;
					break;
				}
				break;
			case ButtonState.select:
				priceObj.SetActive (false);
				// Only the select and tick states set this width and show the upgrade button; the
				// price state leaves both as they were.
				buyButton.width = 180;
				selectObj.SetActive (true);
				tickObj.SetActive (false);
				upgradeButton.SetActive(true);
				break;
			case ButtonState.tick:
				priceObj.SetActive (false);
				buyButton.width = 180;
				selectObj.SetActive (false);
				tickObj.SetActive (true);
				upgradeButton.SetActive(true);
				break;
			}
		}
	}

	public enum ButtonState {price, select, tick};

	public enum UnlockType {coins, money, achievement};
	

	public SelectableCar[] selectableCars;

	public UIPanel purchaseConfirmPanel;

	public UILabel purchaseConfrimLabel;

	public UIPanel notEnoughCoinsPanel;

	public UIPanel unlockAllAchievementsPanel;

	public UILabel notEnoughCoinsLabel;

	public Color selectedBGColour;
	public Color boughtColour;
	public Color notBoughtColour;

	public Color silhouetteColour;

	public introScript intro;//to open shop from the "buy more coins" button

	private MainMenuManager mainManager;

	/// <summary>
	/// Index into selectableCars of the highlighted car, saved under "SelectedCar" each time it
	/// changes.
	/// </summary>
	private int currSelected;
	/// <summary>
	/// Static and written only by CarButtonPressed, so the confirm and buy-more-coins handlers act
	/// on the last unowned car pressed, or on index 0 if none was.
	/// </summary>
	private static int currConfirming;// which is currently confirming a purchase

	/// <summary>
	/// Set in Start by exact name match; each stays 0 if no car carries that name.
	/// </summary>
	private static int hotRodIndex;
	private static int truckIndex;
	Upgrades upgradesScript;
	public GameObject carHomeObject;
	public SpinCar spinCarScript;

	// Use this for initialization
	void Start () {
		mainManager = GetComponent<MainMenuManager>();
		// Cleared first so each Start rebuilds the list in selectableCars order without entries
		// from an earlier run.
		CarNames.carNames.Clear();
		for (int i = 0; i < selectableCars.Length; i++) {
			selectableCars[i].garageItemScript.Init(i, this);

			//set UI based on whether purchased/selected 
			if(i==0 || PlayerPrefs.GetInt("Car_" + GetAnalyticsName(selectableCars[i].carName) + "_Purchased", 0) > 0){
				selectableCars[i].purchased = true;
				selectableCars[i].SetButtonState(ButtonState.select);
				selectableCars[i].bgSprite.color = boughtColour;
				selectableCars[i].carSprite.color = Color.white;
			}else{
				selectableCars[i].purchased = false;
				selectableCars[i].SetButtonState(ButtonState.price);
				selectableCars[i].bgSprite.color = notBoughtColour;
				selectableCars[i].carSprite.color = silhouetteColour;
			}

			CarNames.carNames.Add(selectableCars[i].carName);//used for better sorting the highscore leaderboards
			if(selectableCars[i].carName == "HOT ROD"){
				print ("Set hot rod index");
				hotRodIndex = i;
			}else if(selectableCars[i].carName == "TRUCK"){
				print ("Set truck index");
				truckIndex = i;
			}
		}
		// The saved value is used as an index directly, so it must be a valid position in
		// selectableCars.
		currSelected = PlayerPrefs.GetInt("SelectedCar", 0);
		// Here currSelected equals the index passed, so MakeSelected's reset of the old car is
		// undone by its highlight of the same car.
		MakeSelected(currSelected);
		// Fetched after the loop; upgradesPressed relies on Start having run.
		upgradesScript = gameObject.GetComponent<Upgrades> ();
	}

	/// <summary>
	/// Repeats Start's ownership pass without Init or the name list; the loop puts every owned car
	/// in the select state, so the highlight must be reapplied afterwards.
	/// </summary>
	public void RefreshGarage () {
		for (int i = 0; i < selectableCars.Length; i++) {
			
			//set UI based on whether purchased/selected 
			if(i==0 || PlayerPrefs.GetInt("Car_" + GetAnalyticsName(selectableCars[i].carName) + "_Purchased", 0) > 0){
				selectableCars[i].purchased = true;
				selectableCars[i].SetButtonState(ButtonState.select);
				selectableCars[i].bgSprite.color = boughtColour;
				selectableCars[i].carSprite.color = Color.white;
			}else{
				selectableCars[i].purchased = false;
				selectableCars[i].SetButtonState(ButtonState.price);
				selectableCars[i].bgSprite.color = notBoughtColour;
				selectableCars[i].carSprite.color = silhouetteColour;
			}
			
			
		}
		MakeSelected(currSelected);
	}

	public static int GetHotRodIndex () {
		return hotRodIndex;
	}

	public static int GetTruckIndex () {
		return truckIndex;
	}

	public void CarButtonPressed (int indexOfPressed) {
		// Pressing the car that is already selected does nothing.
		if (indexOfPressed != currSelected) {
			if(selectableCars[indexOfPressed].purchased){
				MakeSelected(indexOfPressed);
			}else{

				currConfirming = indexOfPressed;

				switch (selectableCars[indexOfPressed].unlockMethod) {

				case UnlockType.coins:
					//check if player has enough
					if(PlayerPrefs.GetInt("Coins", 0) >= selectableCars[indexOfPressed].price){
						purchaseConfrimLabel.text = "ARE YOU SURE YOU WANT TO BUY THE\n" + selectableCars[indexOfPressed].carName + "?";
						// Panels are shown and hidden through alpha rather than by activating
						// objects.
						purchaseConfirmPanel.alpha = 1.0f;
					}else{
						//don't have enough coins 
						notEnoughCoinsLabel.text = "NOT ENOUGH COINS TO BUY THE \n" + selectableCars[indexOfPressed].carName + ".";
						notEnoughCoinsPanel.alpha = 1.0f;
					}

					break;
				
				case UnlockType.money:
					//buy with Unity IAP
                    if (InternetStateManager.HaveInternetConnection())
                    {
                        if (MyUnityIAPManager.IsInitialized())
                        {
                            MyUnityIAPManager.BuyItem(selectableCars[indexOfPressed].itemToPurchase);
                        }
                    }else{
                        InternetStateManager.ShowNoInternetPopUp();
                    }
					break;
				
				case UnlockType.achievement:
					//show message about unlocking through achievements
					unlockAllAchievementsPanel.alpha = 1.0f;
					break;
				}
			}
		}
	}

	public void YesConfirmPressed () {
		// Marks the car as bought before selecting it, and stores the flag so Start and
		// RefreshGarage treat it as owned later.
		GoogleAnalyticsManager.LogButtonPress("Buy_" + GetAnalyticsName(selectableCars[currConfirming].carName));
		mainManager.CoinsSpent (selectableCars[currConfirming].price);
		purchaseConfirmPanel.alpha = 0f;
		PlayerPrefs.SetInt("Car_" + GetAnalyticsName(selectableCars[currConfirming].carName) + "_Purchased", 1);
		selectableCars[currConfirming].purchased = true;
		selectableCars[currConfirming].carSprite.color = Color.white;
		MakeSelected (currConfirming);
	}

	//function to be called by GarageItem's IAP success function, which in turn is called by IAPManager
	public void CarIAPComplete (int indexPurchased) {
		print ("Garage Manager: iap purchase complete, car index: " + indexPurchased);
		selectableCars[indexPurchased].purchased = true;
		selectableCars[indexPurchased].carSprite.color = Color.white;
		if(introScript.onGarageScreen){
			MakeSelected (indexPurchased);
		}else{
			selectableCars[indexPurchased].bgSprite.color = boughtColour;
			selectableCars[indexPurchased].SetButtonState(ButtonState.select);
		}
	}

	public void NoConfirmPressed () {
		purchaseConfirmPanel.alpha = 0f;
	}

	public void OKPressed () {
		notEnoughCoinsPanel.alpha = 0f;
	}

	public void BuyMoreCoinsPressed () {
		// currConfirming names the car whose coin check failed, so the event shows which car led
		// to the shop.
		GoogleAnalyticsManager.LogButtonPress("Buy_More_Coins_" + GetAnalyticsName(selectableCars[currConfirming].carName));
		notEnoughCoinsPanel.alpha = 0f;
		intro.closeGarage();
		intro.OpenShop();
	}

	/// <summary>
	/// Lowercases the name, capitalises it through StringHelper, then turns spaces into
	/// underscores; the result also forms the PlayerPrefs purchase keys.
	/// </summary>
	public static string GetAnalyticsName (string originalName) { //for use with google analytics
		string toLower = originalName.ToLower();
		string capitalisedFirstsLetters = StringHelper.CapitaliseFirstLetters(toLower);
		string withUnderscores = capitalisedFirstsLetters.Replace(' ', '_');
		return withUnderscores;
	}

	/// <summary>
	/// Resets the old car before highlighting the new one, so when index equals currSelected the
	/// car still ends up highlighted. The selection is saved on every call.
	/// </summary>
	void MakeSelected (int index) {
		selectableCars[currSelected].bgSprite.color = boughtColour;
		selectableCars[currSelected].SetButtonState(ButtonState.select);
		selectableCars[currSelected].carMenuModel.SetActive(false);
		selectableCars[currSelected].outlineObj.SetActive(false);

		selectableCars[index].bgSprite.color = selectedBGColour;
		selectableCars[index].SetButtonState(ButtonState.tick);
		selectableCars[index].carMenuModel.SetActive(true);
		selectableCars[index].outlineObj.SetActive(true);
		currSelected = index;

		PlayerPrefs.SetInt("SelectedCar", currSelected);
		print ("garage manager - " + currSelected);
	}

	public void upgradesPressed (int indexOfUpgradesPressed) {
		// Selects the car before opening upgrades, then shows the car home object and starts its
		// spin.
		MakeSelected (indexOfUpgradesPressed);
		upgradesScript.upgradesPressed ();

		carHomeObject.SetActive (true);
		spinCarScript.enabled = true;
	}

}
