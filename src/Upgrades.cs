/*
 * Runs a garage upgrades screen for the car whose index is stored in PlayerPrefs under
 * "SelectedCar", with tabs for paint, speed, boost and strength. A price button stores the item
 * key in PlayerPrefs and the label and price in fields, checkCoins shows a confirm or not-enough
 * panel, and purchaseUpgrade writes a per-car ownership flag, charges coins through
 * MainMenuManager and equips the item. The equipped tier for each car is saved as 0, 1 or 2, and
 * the refresh methods turn the matching spoiler, gas-can, bullbar and skull objects on or off.
 * Paint choices are written into shared materials, saved with PlayerPrefsX, and restored in Start.
 * Most methods share currentSelected, ppName, upgradePrice and six button references chosen per
 * tab.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A scene component whose public methods are meant to be hooked to UI buttons. Almost every public
/// field is an Inspector reference that must be assigned, because no method checks for null. The
/// arrays indexed by car (bullbars, skull, spoiler1, spoiler2, gasCan1, gasCan2) need an entry for
/// every index from 0 to 15, which refreshAllCouroutine visits.
/// </summary>
public class Upgrades : MonoBehaviour {

	/// <summary>
	/// Its depth is switched between 0 and 2 while a purchase panel is open, which changes its draw
	/// order relative to the other cameras.
	/// </summary>
	public Camera uiCam;
	public GameObject carParent;
	public UIPanel garagePanel;
	public UIPanel upgradesPanel;
	/// <summary>
	/// Resting parent for all four tabs; unparentTabs puts every tab back here before one tab is
	/// moved under the tween's object.
	/// </summary>
	public GameObject upgradesParent;
	/// <summary>
	/// Drives the slide of the upgrade content. Toggle opens or closes it, and each tab handler
	/// pairs the Toggle with a flip of upgradeOpen.
	/// </summary>
	public TweenPosition upgradesTween;
	public GameObject paintTab;
	public GameObject speedTab;
	public GameObject boostTab;
	public GameObject strengthTab;
	public GameObject radialGlow;
	/// <summary>
	/// Colliders taken from the tab objects in Start. Every tab press disables them, and
	/// enableTabColliders is the only method here that turns them back on.
	/// </summary>
	private Collider paintTabCol;
	private Collider speedTabCol;
	private Collider boostTabCol;
	private Collider strengthTabCol;
	public GameObject carHomeObject;
	public SpinCar spinCarScript;
	public Camera spinCarCam;
	/// <summary>
	/// Stored as float so that width / height in upgradesCarSpinCam is a float division;
	/// Screen.width and Screen.height are ints and would otherwise divide to a truncated whole
	/// number.
	/// </summary>
	private float screenWidth;
	private float screenHeight;
	private float camAspectRatio;
	/// <summary>
	/// Viewport rectangle in normalised 0..1 screen units, rebuilt each time the spin camera
	/// switches between the upgrades and home layouts.
	/// </summary>
	private Rect spinCarCamRect;
	public UIPanel paintContent;
	public UIPanel speedContent;
	public UIPanel boostContent;
	public UIPanel strengthContent;
	public UIButton speed1Button;
	public UIButton speed2Button;
	public GameObject speed1PriceButton;
	public GameObject speed2PriceButton;
	public GameObject speed1On;
	public GameObject speed1Off;
	public GameObject speed2On;
	public GameObject speed2Off;
	public UIButton boost1Button;
	public UIButton boost2Button;
	public GameObject boost1PriceButton;
	public GameObject boost2PriceButton;
	public GameObject boost1On;
	public GameObject boost1Off;
	public GameObject boost2On;
	public GameObject boost2Off;
	public UIButton strength1Button;
	public UIButton strength2Button;
	public GameObject strength1PriceButton;
	public GameObject strength2PriceButton;
	public GameObject strength1On;
	public GameObject strength1Off;
	public GameObject strength2On;
	public GameObject strength2Off;
	/// <summary>
	/// Padlock or price overlays for paint colours 2 to 6. Colour 1 has no price button and is
	/// never locked.
	/// </summary>
	public GameObject paint2PriceButton;
	public GameObject paint3PriceButton;
	public GameObject paint4PriceButton;
	public GameObject paint5PriceButton;
	public GameObject paint6PriceButton;
	/// <summary>
	/// One tick per paint button; toggleTicks indexes it with the saved colour index, so it needs
	/// at least six entries.
	/// </summary>
	public GameObject[] paintTicks;
	/// <summary>
	/// Per-tab working references that updateButtonColours points at the speed, boost or strength
	/// widgets, so setButtonsState and the price helpers can serve all three tabs with one body.
	/// </summary>
	private UIButton button1;
	private UIButton button2;
	private GameObject on1;
	private GameObject off1;
	private GameObject on2;
	private GameObject off2;
	private GameObject price1;
	private GameObject price2;
	private bool speed15Pressed;
	private bool speed30Pressed;
	private bool boost15Pressed;
	private bool boost30Pressed;
	private bool strength1Pressed;
	private bool strength2Pressed;
	public Color greenNormalColour;
	public Color greenPressedColour;
	public Color redNormalColour;
	public Color redPressedColour;
	public Color orangeNormalColour;
	public Color orangePressedColour;
	/// <summary>
	/// Index of the car being edited, from 0 to 15. upgradesPressed and each refresh method reload
	/// it from "SelectedCar", and every per-car PlayerPrefs key is built from it.
	/// </summary>
	private int currentSelected;
	public GameObject[] bullbars;
	public GameObject[] skull;
	public GameObject[] spoiler1;
	public GameObject[] spoiler2;
	public GameObject[] gasCan1;
	public GameObject[] gasCan2;
	public GameObject sportsCarSpoiler;

	/// <summary>
	/// Prefix of the equipped-tier key ("speedUpgrade", "boostUpgrade" or "strengthUpgrade"). It is
	/// set only by the speed, boost and strength tab handlers and is read by updateButtonColours
	/// and setButtonsState. The paint tab leaves it at whatever value it had last.
	/// </summary>
	private string ppName;
	private string upgradeToPurchaseName;
	/// <summary>
	/// Cost of the item last chosen. checkCoins compares it with the coin balance, and
	/// purchaseUpgrade passes it to CoinsSpent, so it must be set by a price handler before either
	/// runs.
	/// </summary>
	private int upgradePrice;

	public UIPanel purchaseConfirmPanel;
	public UILabel purchaseConfirmLabel;
	public UIPanel notEnoughCoinsPanel;
	public UILabel notEnoughCoinsLabel;
	public introScript intro;
	public MainMenuManager mainManager;
	/// <summary>
	/// True while a tab's content is slid open. upgradesBack uses it to decide between closing the
	/// tab and leaving the screen.
	/// </summary>
	private bool upgradeOpen;

	public GarageImages garageImagesObject;

	/// <summary>
	/// Loop counter for refreshAllCouroutine, kept as a field and reset to 0 both before and after
	/// the loop.
	/// </summary>
	private int upgradeCar;

	/// <summary>
	/// Shared material assets. Setting .color on them changes every renderer that uses the
	/// material, and the colour is also saved under the field's name plus "PP".
	/// </summary>
	public Material carPaint1;
	public Material tractorPaint1;
	public Material tractorPaint2;
	public Material pickupPaint1;
	public Material schoolBusPaint1;
	public Material cementMixerPaint1;
	public Material cementMixerPaint2;
	public Material sportsCarPaint1;
	public Material sportsCarPaint2;
	public Material sportsCarPaint3;
	public Material camperVanPaint1;
	public Material camperVanPaint2;
	public Material MonsterTruckPaint1;
	public Material iceCreamVanPaint1;
	public Material iceCreamVanPaint2;
	public Material iceCreamVanPaint3;
	public Material iceCreamVanPaint4;
	public Material hotRodPaint1;
	public Material hotRodPaint2;
	public Material bugPaint1;
	public Material londonBusPaint1;
	public Material londonBusPaint2;
	public Material dumperTruckPaint1;
	public Material taxiPaint1;
	public Material fourXfourPaint1;
	public Material fourXfourPaint2;
	public Material truckPaint1;

	/// <summary>
	/// Palettes indexed by paint button 0 to 5, so each needs at least six entries.
	/// changePaintColour reads every palette of a car at the same index, keeping multi-material
	/// vehicles in matching sets. updatePaintButtonColours shows only the first palette of each car
	/// on the buttons.
	/// </summary>
	public Color[] carPaintColours1;
	public Color[] tractorPaintColours1;
	public Color[] tractorPaintColours2;
	public Color[] pickupPaintColours1;
	public Color[] schoolBusPaintColours1;
	public Color[] cementMixerPaintColours1;
	public Color[] cementMixerPaintColours2;
	public Color[] sportsCarPaintColours1;
	public Color[] sportsCarPaintColours2;
	public Color[] sportsCarPaintColours3;
	public Color[] camperVanPaintColours1;
	public Color[] camperVanPaintColours2;
	public Color[] MonsterTruckPaintColours1;
	public Color[] iceCreamVanPaintColours1;
	public Color[] iceCreamVanPaintColours2;
	public Color[] iceCreamVanPaintColours3;
	public Color[] iceCreamVanPaintColours4;
	public Color[] hotRodPaintColours1;
	public Color[] hotRodPaintColours2;
	public Color[] bugPaintColours1;
	public Color[] londonBusPaintColours1;
	public Color[] londonBusPaintColours2;
	public Color[] dumperTruckPaintColours1;
	public Color[] taxiPaintColours1;
	public Color[] fourXfourPaintColours1;
	public Color[] fourXfourPaintColours2;
	public Color[] truckPaintColours1;
	/// <summary>
	/// Index of the chosen paint button, from 0 to 5, set by setPaintColour1..6 just before
	/// changePaintColour reads it.
	/// </summary>
	private int paintColourButton;
	public UIButton paintButton1;
	public UIButton paintButton2;
	public UIButton paintButton3;
	public UIButton paintButton4;
	public UIButton paintButton5;
	public UIButton paintButton6;

	// Use this for initialization
	void Start () {
	
		// Caches the four tab colliders so the later enable and disable calls skip the
		// GetComponent lookups. Each tab needs a BoxCollider, or the cached value is null.
		paintTabCol = paintTab.GetComponent<BoxCollider> ();
		speedTabCol = speedTab.GetComponent<BoxCollider> ();
		boostTabCol = boostTab.GetComponent<BoxCollider> ();
		strengthTabCol = strengthTab.GetComponent<BoxCollider> ();

		// Restores the saved paint first, then shows the equipped add-ons for the currently
		// selected car only. refreshAll is the method that covers all sixteen cars.
		setSavedPaintColours ();
		refreshBullbars ();
		refreshSpoilers ();
		refreshGasCans ();

	}
	
	/// <summary>
	/// Entry point from the garage. It narrows the spin camera, swaps the garage panel for the
	/// upgrades panel, and reloads the selected car so the add-on objects match the saved tiers.
	/// </summary>
	public void upgradesPressed(){
		upgradesCarSpinCam ();

		garagePanel.alpha = 0f;
		upgradesPanel.alpha = 1f;
		// The refresh calls below also reread "SelectedCar", but this line keeps currentSelected
		// current for the tab handlers as well.
		currentSelected = PlayerPrefs.GetInt ("SelectedCar");
		refreshBullbars ();
		refreshSpoilers ();
		refreshGasCans ();
	}

	/// <summary>
	/// Back button with two levels. If a tab is open it only closes that tab; otherwise it leaves
	/// the upgrades screen for the garage.
	/// </summary>
	public void upgradesBack(){
		if (upgradeOpen) {
			// Toggle reverses the open slide. The tab colliders are turned off again, so the tabs
			// stay unclickable until enableTabColliders runs.
			upgradesTween.Toggle ();
			disableTabColliders ();
			upgradeOpen = false;
		} else {
			// Leaving the screen: screenshots are taken, the spin camera is restored to full
			// screen with a 30-degree field of view, the tween is played backwards, and the panel
			// alphas are swapped. The home car is then hidden and its spin script switched off.
			garageImagesObject.takeGarageScreenshotsBack ();
			homeCarSpinCam ();
			upgradesTween.PlayReverse ();
			upgradesPanel.alpha = 0f;
			garagePanel.alpha = 1f;
			carHomeObject.SetActive (false);
			spinCarScript.enabled = false;
		}
		

	}

	// tabs

	public void paintPressed(){
		// Hides all four content panels and shows only paint. The tabs are reset to their resting
		// parent, and then the paint tab is parented to the tween's object so it slides along with
		// the content.
		disableContent ();
		paintContent.alpha = 1f;
		unparentTabs ();
		paintTab.transform.parent = upgradesTween.gameObject.transform;
		// The same tween opens and closes the content, so upgradeOpen is flipped rather than set,
		// keeping the two in step. Paint does not set ppName, because its buttons are coloured by
		// updatePaintButtonColours instead of updateButtonColours.
		upgradesTween.Toggle ();
		disableTabColliders ();
		updatePaintButtonColours ();
		upgradeOpen = !upgradeOpen;
	}

	public void speedPressed(){
		// Selecting the tab sets ppName first, because updateButtonColours, called below, chooses
		// the speed widgets from it.
		ppName = "speedUpgrade";
		disableContent ();
		speedContent.alpha = 1f;
		unparentTabs ();
		speedTab.transform.parent = upgradesTween.gameObject.transform;
		upgradesTween.Toggle ();
		disableTabColliders ();
		updateButtonColours ();
		upgradeOpen = !upgradeOpen;
	}

	/// <summary>
	/// The item key is written to PlayerPrefs, not a field, and purchaseUpgrade reads it back from
	/// there. Tier 1 upgrades cost 150 coins and tier 2 cost 500.
	/// </summary>
	public void speed1PricePressed(){
		PlayerPrefs.SetString ("upgradeName", "speed1");
		upgradeToPurchaseName = "SPEED UPGRADE";
		upgradePrice = 150;
		checkCoins ();
	}

	public void speed2PricePressed(){
		PlayerPrefs.SetString ("upgradeName", "speed2");
		upgradeToPurchaseName = "SPEED UPGRADE";
		upgradePrice = 500;
		checkCoins ();
	}
	
	public void boostPressed(){
		// Same sequence as speedPressed, but for the boost tab; ppName "boostUpgrade" makes the
		// later refresh use the boost widgets and keys.
		ppName = "boostUpgrade";
		disableContent ();
		boostContent.alpha = 1f;
		unparentTabs ();
		boostTab.transform.parent = upgradesTween.gameObject.transform;
		upgradesTween.Toggle ();
		disableTabColliders ();
		updateButtonColours ();
		upgradeOpen = !upgradeOpen;
	}

	/// <summary>
	/// Boost tier 1 at 150 coins; the key "boost1" selects its branch in purchaseUpgrade.
	/// </summary>
	public void boost1PricePressed(){
		PlayerPrefs.SetString ("upgradeName", "boost1");
		upgradeToPurchaseName = "BOOST UPGRADE";
		upgradePrice = 150;
		checkCoins ();
	}
	
	/// <summary>
	/// Boost tier 2 at 500 coins, under key "boost2".
	/// </summary>
	public void boost2PricePressed(){
		PlayerPrefs.SetString ("upgradeName", "boost2");
		upgradeToPurchaseName = "BOOST UPGRADE";
		upgradePrice = 500;
		checkCoins ();
	}
	
	public void strengthPressed(){
		// Same sequence as speedPressed, for the strength tab.
		ppName = "strengthUpgrade";
		disableContent ();
		strengthContent.alpha = 1f;
		unparentTabs ();
		strengthTab.transform.parent = upgradesTween.gameObject.transform;
		upgradesTween.Toggle ();
		disableTabColliders ();
		updateButtonColours ();
		upgradeOpen = !upgradeOpen;
	}

	/// <summary>
	/// Strength tier 1 at 150 coins; its branch in purchaseUpgrade equips it through strength1hit.
	/// </summary>
	public void strength1PricePressed(){
		PlayerPrefs.SetString ("upgradeName", "strength1");
		upgradeToPurchaseName = "STRENGTH UPGRADE";
		upgradePrice = 150;
		checkCoins ();
	}
	
	/// <summary>
	/// Strength tier 2 at 500 coins; purchaseUpgrade equips it through strength2hits.
	/// </summary>
	public void strength2PricePressed(){
		PlayerPrefs.SetString ("upgradeName", "strength2");
		upgradeToPurchaseName = "STRENGTH UPGRADE";
		upgradePrice = 500;
		checkCoins ();
	}

	/// <summary>
	/// Every paint colour costs 50 coins. After purchase the matching setPaintColourN applies it at
	/// once.
	/// </summary>
	public void paintLock2Pressed(){
		PlayerPrefs.SetString ("upgradeName", "paint2");
		upgradeToPurchaseName = "PAINT COLOUR";
		upgradePrice = 50;
		checkCoins ();
	}

	/// <summary>
	/// Paint colour 3; a purchase applies palette index 2.
	/// </summary>
	public void paintLock3Pressed(){
		PlayerPrefs.SetString ("upgradeName", "paint3");
		upgradeToPurchaseName = "PAINT COLOUR";
		upgradePrice = 50;
		checkCoins ();
	}

	/// <summary>
	/// Paint colour 4; a purchase applies palette index 3.
	/// </summary>
	public void paintLock4Pressed(){
		PlayerPrefs.SetString ("upgradeName", "paint4");
		upgradeToPurchaseName = "PAINT COLOUR";
		upgradePrice = 50;
		checkCoins ();
	}

	/// <summary>
	/// Paint colour 5; a purchase applies palette index 4.
	/// </summary>
	public void paintLock5Pressed(){
		PlayerPrefs.SetString ("upgradeName", "paint5");
		upgradeToPurchaseName = "PAINT COLOUR";
		upgradePrice = 50;
		checkCoins ();
	}

	/// <summary>
	/// Paint colour 6; a purchase applies palette index 5.
	/// </summary>
	public void paintLock6Pressed(){
		PlayerPrefs.SetString ("upgradeName", "paint6");
		upgradeToPurchaseName = "PAINT COLOUR";
		upgradePrice = 50;
		checkCoins ();
	}
	
	/// <summary>
	/// Only shows a panel and never takes coins. The glow is hidden and the UI camera depth raised
	/// to 2 while either panel is up, and purchaseUpgrade or closePurchasePanels sets them back.
	/// </summary>
	public void checkCoins(){
		radialGlow.SetActive (false);
		uiCam.depth = 2f;
		// A missing "Coins" key counts as 0, and an exact balance passes. For example, 150 coins
		// against a 150 price shows the confirm panel, while 149 shows the not-enough panel.
		if (PlayerPrefs.GetInt ("Coins", 0) >= upgradePrice) {
			purchaseConfirmLabel.text = "ARE YOU SURE YOU WANT TO BUY THIS\n" + upgradeToPurchaseName + "?";
			purchaseConfirmPanel.alpha = 1f;
		} else {
			notEnoughCoinsLabel.text = "NOT ENOUGH COINS TO BUY THIS \n" + upgradeToPurchaseName + ".";
			notEnoughCoinsPanel.alpha = 1f;
		}
	}

	/// <summary>
	/// Confirm handler. It is expected to run after checkCoins has shown the confirm panel, since
	/// it charges upgradePrice without checking the balance again. Each block tests the stored key,
	/// so at most one block runs. If none matches, only the glow and camera depth are reset and the
	/// confirm panel stays visible.
	/// </summary>
	public void purchaseUpgrade(){
		radialGlow.SetActive (true);
		uiCam.depth = 0f;
		if (PlayerPrefs.GetString ("upgradeName") == "speed1") {
			// Ownership keys put the car index first: car 3 buying speed1 writes "31speed1"-style
			// keys as "3" + "speed1" = "3speed1" set to 1. The equipped tier uses the opposite
			// order, "speedUpgrade3".
			PlayerPrefs.SetInt (currentSelected.ToString () + "speed1", 1);
			mainManager.CoinsSpent (upgradePrice);
			speed1Button.gameObject.SetActive (true);
			speed1PriceButton.gameObject.SetActive (false);
			// Swaps the price button for the tier's select button and equips the tier. speed15
			// moves from 0 or 2 to 1, but turns the tier off if it was already 1.
			speed15 ();
			purchaseConfirmPanel.alpha = 0f;
		}
		if (PlayerPrefs.GetString ("upgradeName") == "speed2") {
			PlayerPrefs.SetInt (currentSelected.ToString () + "speed2", 1);
			mainManager.CoinsSpent (upgradePrice);
			speed2Button.gameObject.SetActive (true);
			speed2PriceButton.gameObject.SetActive (false);
			// speed30 moves the tier to 2 from 0 or 1, or back to 0 if it was already 2.
			speed30 ();
			purchaseConfirmPanel.alpha = 0f;
		}
		if (PlayerPrefs.GetString ("upgradeName") == "boost1") {
			PlayerPrefs.SetInt (currentSelected.ToString () + "boost1", 1);
			mainManager.CoinsSpent (upgradePrice);
			boost1Button.gameObject.SetActive (true);
			boost1PriceButton.gameObject.SetActive (false);
			boost15 ();
			purchaseConfirmPanel.alpha = 0f;
		}
		if (PlayerPrefs.GetString ("upgradeName") == "boost2") {
			PlayerPrefs.SetInt (currentSelected.ToString () + "boost2", 1);
			mainManager.CoinsSpent (upgradePrice);
			boost2Button.gameObject.SetActive (true);
			boost2PriceButton.gameObject.SetActive (false);
			boost30 ();
			purchaseConfirmPanel.alpha = 0f;
		}
		if (PlayerPrefs.GetString ("upgradeName") == "strength1") {
			PlayerPrefs.SetInt (currentSelected.ToString () + "strength1", 1);
			mainManager.CoinsSpent (upgradePrice);
			strength1Button.gameObject.SetActive (true);
			strength1PriceButton.gameObject.SetActive (false);
			strength1hit ();
			purchaseConfirmPanel.alpha = 0f;
		}
		if (PlayerPrefs.GetString ("upgradeName") == "strength2") {
			PlayerPrefs.SetInt (currentSelected.ToString () + "strength2", 1);
			mainManager.CoinsSpent (upgradePrice);
			strength2Button.gameObject.SetActive (true);
			strength2PriceButton.gameObject.SetActive (false);
			strength2hits ();
			purchaseConfirmPanel.alpha = 0f;
		}
		if (PlayerPrefs.GetString ("upgradeName") == "paint2") {
			// Paint blocks only unlock and apply the colour; there is no select button to show,
			// since the colour buttons themselves stay visible.
			PlayerPrefs.SetInt (currentSelected.ToString () + "paint2", 1);
			mainManager.CoinsSpent (upgradePrice);
			paint2PriceButton.gameObject.SetActive (false);
			setPaintColour2 ();
			purchaseConfirmPanel.alpha = 0f;
		}
		if (PlayerPrefs.GetString ("upgradeName") == "paint3") {
			PlayerPrefs.SetInt (currentSelected.ToString () + "paint3", 1);
			mainManager.CoinsSpent (upgradePrice);
			paint3PriceButton.gameObject.SetActive (false);
			setPaintColour3 ();
			purchaseConfirmPanel.alpha = 0f;
		}
		if (PlayerPrefs.GetString ("upgradeName") == "paint4") {
			PlayerPrefs.SetInt (currentSelected.ToString () + "paint4", 1);
			mainManager.CoinsSpent (upgradePrice);
			paint4PriceButton.gameObject.SetActive (false);
			setPaintColour4 ();
			purchaseConfirmPanel.alpha = 0f;
		}
		if (PlayerPrefs.GetString ("upgradeName") == "paint5") {
			PlayerPrefs.SetInt (currentSelected.ToString () + "paint5", 1);
			mainManager.CoinsSpent (upgradePrice);
			paint5PriceButton.gameObject.SetActive (false);
			setPaintColour5 ();
			purchaseConfirmPanel.alpha = 0f;
		}
		if (PlayerPrefs.GetString ("upgradeName") == "paint6") {
			PlayerPrefs.SetInt (currentSelected.ToString () + "paint6", 1);
			mainManager.CoinsSpent (upgradePrice);
			paint6PriceButton.gameObject.SetActive (false);
			setPaintColour6 ();
			purchaseConfirmPanel.alpha = 0f;
		}

	}

	/// <summary>
	/// Cancel or dismiss for both purchase panels. It restores the glow and the UI camera depth set
	/// in checkCoins.
	/// </summary>
	public void closePurchasePanels(){
		radialGlow.SetActive (true);
		uiCam.depth = 0f;
		purchaseConfirmPanel.alpha = 0f;
		notEnoughCoinsPanel.alpha = 0f;
	}

	/// <summary>
	/// Leaves upgrades for the shop from the not-enough panel. The glow and depth are set and then
	/// restored within this call, so the net result is glow on and depth 0. The Toggle closes the
	/// open tab's slide, and upgradeOpen is left unchanged.
	/// </summary>
	public void openShopNotEnoughCoins(){
		radialGlow.SetActive (false);
		uiCam.depth = 2f;
		notEnoughCoinsPanel.alpha = 0f;
		upgradesTween.Toggle ();
		disableTabColliders ();
		upgradesPanel.alpha = 0f;
		radialGlow.SetActive (true);
		uiCam.depth = 0f;
		homeCarSpinCam ();
		intro.OpenShop ();
	}

	/// <summary>
	/// Returns every tab to the resting parent, so a tab that was moved under the tween earlier
	/// stops following it before another tab takes its place.
	/// </summary>
	public void unparentTabs(){
		paintTab.transform.parent = upgradesParent.gameObject.transform;
		speedTab.transform.parent = upgradesParent.gameObject.transform;
		boostTab.transform.parent = upgradesParent.gameObject.transform;
		strengthTab.transform.parent = upgradesParent.gameObject.transform;
	}

	/// <summary>
	/// Called on every tab open and close, so after any tab press the tabs ignore clicks until
	/// enableTabColliders runs.
	/// </summary>
	public void disableTabColliders(){
		paintTabCol.enabled = false;
		speedTabCol.enabled = false;
		boostTabCol.enabled = false;
		strengthTabCol.enabled = false;
	}

	public void enableTabColliders(){
		paintTabCol.enabled = true;
		speedTabCol.enabled = true;
		boostTabCol.enabled = true;
		strengthTabCol.enabled = true;
	}

	/// <summary>
	/// Lays out the spin camera for the upgrades screen: it occupies a strip from the left edge
	/// whose width and field of view follow the aspect ratio, using 1.34 as the reference ratio. At
	/// 16:9 (ratio 1.778), the offset is 1.34 - 1.778 = -0.438, giving a field of view of 38 - 10.5
	/// = 27.5 and a width of 0.4 + 0.109 = 0.509. At 4:3 the result stays near 38 and 0.398.
	/// </summary>
	public void upgradesCarSpinCam(){
		// The car's rotation is reset so every visit starts facing the same way.
		carParent.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		camAspectRatio = screenWidth / screenHeight;
		spinCarCam.fieldOfView = 38f + (1.34f - camAspectRatio) * 24f;
		spinCarCamRect = new Rect (0f, 0f, .4f - (1.34f - camAspectRatio)/4f, 1f);
		spinCarCam.rect = spinCarCamRect;
	}

	/// <summary>
	/// Restores the home layout: the full viewport and a fixed 30-degree field of view.
	/// </summary>
	public void homeCarSpinCam(){
		spinCarCamRect = new Rect (0f, 0f, 1f, 1f);
		spinCarCam.rect = spinCarCamRect;
		spinCarCam.fieldOfView = 30f;
	}

	/// <summary>
	/// Hides every content panel by alpha, so a tab handler can then show just its own.
	/// </summary>
	public void disableContent(){
		paintContent.alpha = 0f;
		speedContent.alpha = 0f;
		boostContent.alpha = 0f;
		strengthContent.alpha = 0f;
	}

	// speed functions

	public void speed15(){
		// Tier 1 toggle for the selected car. A state of 0 or 2 becomes 1, and a state of 1
		// becomes 0. The "== 2" in the else-if is never reached, because the first test already
		// takes 2. Any other stored value is left unchanged.
		if (PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 0 || PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 2) {
			PlayerPrefs.SetInt ("speedUpgrade" + currentSelected.ToString (), 1);
		} else if (PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 1 || PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 2) {
			PlayerPrefs.SetInt ("speedUpgrade" + currentSelected.ToString (), 0);
		}
		// The spoiler objects and button colours are refreshed from the newly saved tier.
		// refreshSpoilers also reloads currentSelected from "SelectedCar".
		refreshSpoilers ();
		updateButtonColours();
	}
	
	public void speed30(){
		// Tier 2 toggle: a state of 0 or 1 becomes 2, and a state of 2 becomes 0, again with the
		// unreachable "== 1" in the else-if.
		if (PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 0 || PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 1) {
			PlayerPrefs.SetInt ("speedUpgrade" + currentSelected.ToString (), 2);
		} else if (PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 1 || PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 2) {
			PlayerPrefs.SetInt ("speedUpgrade" + currentSelected.ToString (), 0);
		}
		refreshSpoilers ();
		updateButtonColours();
	}
	
	/// <summary>
	/// Shows the spoiler that matches the saved speed tier: tier 1 shows spoiler1, tier 2 shows
	/// spoiler2, and tier 0 shows neither. A value outside 0 to 2 changes nothing.
	/// </summary>
	public void refreshSpoilers(){
		currentSelected = PlayerPrefs.GetInt ("SelectedCar");
		if (PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 1) {
			spoiler1 [currentSelected].SetActive (true);
			spoiler2 [currentSelected].SetActive (false);
			// For a car whose spoiler1 carries the "sports_car_spoiler" tag, the separate
			// sportsCarSpoiler object is hidden while either tier is equipped and shown again at
			// tier 0, so the two spoilers never appear together.
			if(spoiler1[currentSelected].tag == "sports_car_spoiler"){
				sportsCarSpoiler.SetActive(false);
			}
		}
		if (PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 2) {
			spoiler1 [currentSelected].SetActive (false);
			spoiler2 [currentSelected].SetActive (true);
			if(spoiler1[currentSelected].tag == "sports_car_spoiler"){
				sportsCarSpoiler.SetActive(false);
			}
		} else if (PlayerPrefs.GetInt ("speedUpgrade" + currentSelected.ToString ()) == 0) {
			spoiler1 [currentSelected].SetActive (false);
			spoiler2 [currentSelected].SetActive (false);
			if(spoiler1[currentSelected].tag == "sports_car_spoiler"){
				sportsCarSpoiler.SetActive(true);
			}
		}
	}

	// boost functions

	public void boost15(){
		// Boost tier 1 toggle, with the same state transitions as speed15 but under the
		// "boostUpgrade" key.
		if (PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 0 || PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 2) {
			PlayerPrefs.SetInt ("boostUpgrade" + currentSelected.ToString (), 1);
		} else if (PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 1 || PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 2) {
			PlayerPrefs.SetInt ("boostUpgrade" + currentSelected.ToString (), 0);
		}
		refreshGasCans ();
		updateButtonColours();
	}
	
	public void boost30(){
		// Boost tier 2 toggle, with the same transitions as speed30.
		if (PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 0 || PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 1) {
			PlayerPrefs.SetInt ("boostUpgrade" + currentSelected.ToString (), 2);
		} else if (PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 1 || PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 2) {
			PlayerPrefs.SetInt ("boostUpgrade" + currentSelected.ToString (), 0);
		}
		refreshGasCans ();
		updateButtonColours();
	}
	
	/// <summary>
	/// Shows gasCan1 at tier 1, gasCan2 at tier 2, and neither at tier 0 for the selected car.
	/// Other values leave both unchanged.
	/// </summary>
	public void refreshGasCans(){
		currentSelected = PlayerPrefs.GetInt ("SelectedCar");
		if (PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 1) {
			gasCan1 [currentSelected].SetActive (true);
			gasCan2 [currentSelected].SetActive (false);
		}
		if (PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 2) {
			gasCan1 [currentSelected].SetActive (false);
			gasCan2 [currentSelected].SetActive (true);
		} else if (PlayerPrefs.GetInt ("boostUpgrade" + currentSelected.ToString ()) == 0) {
			gasCan1 [currentSelected].SetActive (false);
			gasCan2 [currentSelected].SetActive (false);
		}
	}
	
	// strength functions
	
	public void strength1hit(){
		// Strength tier 1 toggle, with the same transitions as speed15 but under
		// "strengthUpgrade".
		if (PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 0 || PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 2) {
			PlayerPrefs.SetInt ("strengthUpgrade" + currentSelected.ToString (), 1);
		} else if (PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 1 || PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 2) {
			PlayerPrefs.SetInt ("strengthUpgrade" + currentSelected.ToString (), 0);
		}
		refreshBullbars ();
		updateButtonColours();
	}
	
	public void strength2hits(){
		// Strength tier 2 toggle, with the same transitions as speed30.
		if (PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 0 || PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 1) {
			PlayerPrefs.SetInt ("strengthUpgrade" + currentSelected.ToString (), 2);
		} else if (PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 1 || PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 2) {
			PlayerPrefs.SetInt ("strengthUpgrade" + currentSelected.ToString (), 0);
		}
		refreshBullbars ();
		updateButtonColours();
	}

	/// <summary>
	/// Strength tiers stack visually: tier 1 shows the bullbar alone, tier 2 shows both the bullbar
	/// and the skull, and tier 0 shows neither. The print calls only write to the Unity console.
	/// </summary>
	public void refreshBullbars(){
		print ("start bull");
		currentSelected = PlayerPrefs.GetInt ("SelectedCar");
		if (PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 1) {
			bullbars [currentSelected].SetActive (true);
			skull [currentSelected].SetActive (false);
		}
		if (PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 2) {
			bullbars [currentSelected].SetActive (true);
			skull [currentSelected].SetActive (true);
		}
		if (PlayerPrefs.GetInt ("strengthUpgrade" + currentSelected.ToString ()) == 0) {
			bullbars [currentSelected].SetActive (false);
			skull [currentSelected].SetActive (false);
		}
		print ("end bull");
	}

	/// <summary>
	/// Resets the counter and starts the coroutine by name, so the string must match the method
	/// name exactly.
	/// </summary>
	public void refreshAll(){
		upgradeCar = 0;
		StartCoroutine("refreshAllCouroutine");
	}

	IEnumerator refreshAllCouroutine(){

		// Visits cars 0 through 15, sixteen in all, with no yield inside the loop. All sixteen are
		// therefore updated before StartCoroutine returns, and the single yield only ends the
		// routine a frame later. It applies the same tier rules as the three refresh methods, but
		// for every car instead of only the selected one, and it does not touch paint.
		while(upgradeCar <= 15){
			if (PlayerPrefs.GetInt ("strengthUpgrade" + upgradeCar.ToString ()) == 1) {
				bullbars [upgradeCar].SetActive (true);
				skull [upgradeCar].SetActive (false);
			}
			if (PlayerPrefs.GetInt ("strengthUpgrade" + upgradeCar.ToString ()) == 2) {
				bullbars [upgradeCar].SetActive (true);
				skull [upgradeCar].SetActive (true);
			}
			if (PlayerPrefs.GetInt ("strengthUpgrade" + upgradeCar.ToString ()) == 0) {
				bullbars [upgradeCar].SetActive (false);
				skull [upgradeCar].SetActive (false);
			}
			// boosts
			if (PlayerPrefs.GetInt ("boostUpgrade" + upgradeCar.ToString ()) == 1) {
				gasCan1 [upgradeCar].SetActive (true);
				gasCan2 [upgradeCar].SetActive (false);
			}
			if (PlayerPrefs.GetInt ("boostUpgrade" + upgradeCar.ToString ()) == 2) {
				gasCan1 [upgradeCar].SetActive (false);
				gasCan2 [upgradeCar].SetActive (true);
			}
			if (PlayerPrefs.GetInt ("boostUpgrade" + upgradeCar.ToString ()) == 0) {
				gasCan1 [upgradeCar].SetActive (false);
				gasCan2 [upgradeCar].SetActive (false);
			}
			// speeds
			if (PlayerPrefs.GetInt ("speedUpgrade" + upgradeCar.ToString ()) == 1) {
				spoiler1 [upgradeCar].SetActive (true);
				spoiler2 [upgradeCar].SetActive (false);
				// sportsCarSpoiler is a single object, so when more than one car's spoiler1
				// carries this tag, the last such car in the loop decides whether it is shown.
				if(spoiler1[upgradeCar].tag == "sports_car_spoiler"){
					sportsCarSpoiler.SetActive(false);
				}
			}
			if (PlayerPrefs.GetInt ("speedUpgrade" + upgradeCar.ToString ()) == 2) {
				spoiler1 [upgradeCar].SetActive (false);
				spoiler2 [upgradeCar].SetActive (true);
				if(spoiler1[upgradeCar].tag == "sports_car_spoiler"){
					sportsCarSpoiler.SetActive(false);
				}
			}
			if (PlayerPrefs.GetInt ("speedUpgrade" + upgradeCar.ToString ()) == 0) {
				spoiler1 [upgradeCar].SetActive (false);
				spoiler2 [upgradeCar].SetActive (false);
				if(spoiler1[upgradeCar].tag == "sports_car_spoiler"){
					sportsCarSpoiler.SetActive(true);
				}
			}
			upgradeCar = upgradeCar + 1;
		}
		upgradeCar = 0;
		print ("upgradeCar finished");
		yield return null;
	}

	// button colours

	public void updateButtonColours(){
		// Points the shared button1, button2, on, off and price references at the current tab's
		// widgets, then sets price and select visibility for that tab. If ppName matches none of
		// the three, the references keep their previous targets.
		if (ppName == "speedUpgrade") {
			button1 = speed1Button;
			button2 = speed2Button;
			on1 = speed1On;
			off1 = speed1Off;
			on2 = speed2On;
			off2 = speed2Off;
			price1 = speed1PriceButton;
			price2 = speed2PriceButton;
			setSpeedPriceButtons();
		}
		if (ppName == "boostUpgrade") {
			button1 = boost1Button;
			button2 = boost2Button;
			on1 = boost1On;
			off1 = boost1Off;
			on2 = boost2On;
			off2 = boost2Off;
			price1 = boost1PriceButton;
			price2 = boost2PriceButton;
			setBoostPriceButtons();
		}
		if (ppName == "strengthUpgrade") {
			button1 = strength1Button;
			button2 = strength2Button;
			on1 = strength1On;
			off1 = strength1Off;
			on2 = strength2On;
			off2 = strength2Off;
			price1 = strength1PriceButton;
			price2 = strength2PriceButton;
			setStrengthPriceButtons();
		}
		// Runs after the references are set, because setButtonsState reads only the shared fields.
		setButtonsState ();
	}

	/// <summary>
	/// Colours the two tier buttons from the saved tier, treating a missing key as 0. The equipped
	/// tier is green with its "on" marker shown. Unequipped tiers are orange with their "off"
	/// marker shown. A value outside 0 to 2 leaves everything as it was.
	/// </summary>
	void setButtonsState(){
		if (PlayerPrefs.GetInt (ppName + currentSelected.ToString (), 0) == 0) {
			button1.defaultColor = orangeNormalColour;
			button1.pressed = orangePressedColour;
			button2.defaultColor = orangeNormalColour;
			button2.pressed = orangePressedColour;
			on1.SetActive (false);
			off1.SetActive (true);
			on2.SetActive (false);
			off2.SetActive (true);
		}
		if (PlayerPrefs.GetInt (ppName + currentSelected.ToString (), 0) == 1) {
			button1.defaultColor = greenNormalColour;
			button1.pressed = greenPressedColour;
			button2.defaultColor = orangeNormalColour;
			button2.pressed = orangePressedColour;
			on1.SetActive (true);
			off1.SetActive (false);
			on2.SetActive (false);
			off2.SetActive (true);
		}
		if (PlayerPrefs.GetInt (ppName + currentSelected.ToString (), 0) == 2) {
			button1.defaultColor = orangeNormalColour;
			button1.pressed = orangePressedColour;
			button2.defaultColor = greenNormalColour;
			button2.pressed = greenPressedColour;
			on1.SetActive (false);
			off1.SetActive (true);
			on2.SetActive (true);
			off2.SetActive (false);
		}
	}

	/// <summary>
	/// For each speed tier, an ownership flag of 1 hides the price button and shows the select
	/// button. Any other value, including a missing key, does the reverse. The paired tests cover
	/// every case, so exactly one of each pair runs.
	/// </summary>
	private void setSpeedPriceButtons(){
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "speed1", 0) == 1) {
			price1.SetActive (false);
			button1.gameObject.SetActive (true);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "speed1", 0) != 1) {
			price1.SetActive (true);
			button1.gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "speed2", 0) == 1) {
			price2.SetActive (false);
			button2.gameObject.SetActive (true);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "speed2", 0) != 1) {
			price2.SetActive (true);
			button2.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Same rule as setSpeedPriceButtons, read from the "boost1" and "boost2" ownership flags.
	/// </summary>
	private void setBoostPriceButtons(){
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "boost1", 0) == 1) {
			price1.SetActive (false);
			button1.gameObject.SetActive (true);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "boost1", 0) != 1) {
			price1.SetActive (true);
			button1.gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "boost2", 0) == 1) {
			price2.SetActive (false);
			button2.gameObject.SetActive (true);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "boost2", 0) != 1) {
			price2.SetActive (true);
			button2.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Same rule, read from the "strength1" and "strength2" ownership flags.
	/// </summary>
	private void setStrengthPriceButtons(){
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "strength1", 0) == 1) {
			price1.SetActive (false);
			button1.gameObject.SetActive (true);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "strength1", 0) != 1) {
			price1.SetActive (true);
			button1.gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "strength2", 0) == 1) {
			price2.SetActive (false);
			button2.gameObject.SetActive (true);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "strength2", 0) != 1) {
			price2.SetActive (true);
			button2.gameObject.SetActive (false);
		}

	}

	// paint button functions
	
	public void setPaintColour1(){
		// The buttons map to palette indices 0 to 5. Colour 1 is free and is applied directly;
		// purchaseUpgrade calls setPaintColour2 to 6 after an unlock.
		paintColourButton = 0;
		changePaintColour();
	}
	
	public void setPaintColour2(){
		paintColourButton = 1;
		changePaintColour();
	}
	
	public void setPaintColour3(){
		paintColourButton = 2;
		changePaintColour();
	}
	
	public void setPaintColour4(){
		paintColourButton = 3;
		changePaintColour();
	}
	
	public void setPaintColour5(){
		paintColourButton = 4;
		changePaintColour();
	}
	
	public void setPaintColour6(){
		paintColourButton = 5;
		changePaintColour();
	}
	
	/// <summary>
	/// Hides every tick, then shows the one at the car's saved colour index, which defaults to 0
	/// when unset. The saved index must be below paintTicks.Length.
	/// </summary>
	private void toggleTicks(){
		foreach(GameObject tick in paintTicks){
			tick.SetActive(false);
		}
		paintTicks [PlayerPrefs.GetInt ("paintTick" + currentSelected.ToString ())].SetActive (true);
	}
	
	public void changePaintColour(){
		// The tick index is saved per car before the colours are applied, so toggleTicks at the
		// end marks the button just chosen.
		PlayerPrefs.SetInt ("paintTick" + currentSelected.ToString (), paintColourButton);
		// Each car index from 0 to 15 owns one to four materials. Every material of that car takes
		// the colour at the same palette index and is saved under its own "<name>PP" key. An index
		// outside 0 to 15 changes only the saved tick.
		if (currentSelected == 0) {
			carPaint1.color = carPaintColours1 [paintColourButton];
			PlayerPrefsX.SetColor("carPaint1PP", carPaint1.color);
		}
		if (currentSelected == 1) {
			tractorPaint1.color = tractorPaintColours1 [paintColourButton];
			tractorPaint2.color = tractorPaintColours2 [paintColourButton];
			PlayerPrefsX.SetColor("tractorPaint1PP", tractorPaint1.color);
			PlayerPrefsX.SetColor("tractorPaint2PP", tractorPaint2.color);
		}
		if (currentSelected == 2) {
			pickupPaint1.color = pickupPaintColours1 [paintColourButton];
			PlayerPrefsX.SetColor("pickupPaint1PP", pickupPaint1.color);
		}
		if (currentSelected == 3) {
			schoolBusPaint1.color = schoolBusPaintColours1 [paintColourButton];
			PlayerPrefsX.SetColor("schoolBusPaint1PP", schoolBusPaint1.color);
		}
		if (currentSelected == 4) {
			cementMixerPaint1.color = cementMixerPaintColours1 [paintColourButton];
			cementMixerPaint2.color = cementMixerPaintColours2 [paintColourButton];
			PlayerPrefsX.SetColor("cementMixerPaint1PP", cementMixerPaint1.color);
			PlayerPrefsX.SetColor("cementMixerPaint2PP", cementMixerPaint2.color);
		}
		if (currentSelected == 5) {
			sportsCarPaint1.color = sportsCarPaintColours1 [paintColourButton];
			sportsCarPaint2.color = sportsCarPaintColours2 [paintColourButton];
			sportsCarPaint3.color = sportsCarPaintColours3 [paintColourButton];
			PlayerPrefsX.SetColor("sportsCarPaint1PP", sportsCarPaint1.color);
			PlayerPrefsX.SetColor("sportsCarPaint2PP", sportsCarPaint2.color);
			PlayerPrefsX.SetColor("sportsCarPaint3PP", sportsCarPaint3.color);
		}
		if (currentSelected == 6) {
			camperVanPaint1.color = camperVanPaintColours1 [paintColourButton];
			camperVanPaint2.color = camperVanPaintColours2 [paintColourButton];
			PlayerPrefsX.SetColor("camperVanPaint1PP", camperVanPaint1.color);
			PlayerPrefsX.SetColor("camperVanPaint2PP", camperVanPaint2.color);
		}
		if (currentSelected == 7) {
			MonsterTruckPaint1.color = MonsterTruckPaintColours1 [paintColourButton];
			PlayerPrefsX.SetColor("MonsterTruckPaint1PP", MonsterTruckPaint1.color);
		}
		if (currentSelected == 8) {
			iceCreamVanPaint1.color = iceCreamVanPaintColours1 [paintColourButton];
			iceCreamVanPaint2.color = iceCreamVanPaintColours2 [paintColourButton];
			iceCreamVanPaint3.color = iceCreamVanPaintColours3 [paintColourButton];
			iceCreamVanPaint4.color = iceCreamVanPaintColours4 [paintColourButton];
			PlayerPrefsX.SetColor("iceCreamVanPaint1PP", iceCreamVanPaint1.color);
			PlayerPrefsX.SetColor("iceCreamVanPaint2PP", iceCreamVanPaint2.color);
			PlayerPrefsX.SetColor("iceCreamVanPaint3PP", iceCreamVanPaint3.color);
			PlayerPrefsX.SetColor("iceCreamVanPaint4PP", iceCreamVanPaint4.color);
		}
		if (currentSelected == 9) {
			hotRodPaint1.color = hotRodPaintColours1 [paintColourButton];
			hotRodPaint2.color = hotRodPaintColours2 [paintColourButton];
			PlayerPrefsX.SetColor("hotRodPaint1PP", hotRodPaint1.color);
			PlayerPrefsX.SetColor("hotRodPaint2PP", hotRodPaint2.color);
		}
		if (currentSelected == 10) {
			taxiPaint1.color = taxiPaintColours1 [paintColourButton];
			PlayerPrefsX.SetColor("taxiPaint1PP", taxiPaint1.color);
		}
		if (currentSelected == 11) {
			dumperTruckPaint1.color = dumperTruckPaintColours1 [paintColourButton];
			PlayerPrefsX.SetColor("dumperTruckPaint1PP", dumperTruckPaint1.color);
		}
		if (currentSelected == 12) {
			londonBusPaint1.color = londonBusPaintColours1 [paintColourButton];
			londonBusPaint2.color = londonBusPaintColours2 [paintColourButton];
			PlayerPrefsX.SetColor("londonBusPaint1PP", londonBusPaint1.color);
			PlayerPrefsX.SetColor("londonBusPaint2PP", londonBusPaint2.color);
		}
		if (currentSelected == 13) {
			bugPaint1.color = bugPaintColours1 [paintColourButton];
			PlayerPrefsX.SetColor("bugPaint1PP", bugPaint1.color);
		}
		if (currentSelected == 14) {
			fourXfourPaint1.color = fourXfourPaintColours1 [paintColourButton];
			fourXfourPaint2.color = fourXfourPaintColours2 [paintColourButton];
			PlayerPrefsX.SetColor("fourXfourPaint1PP", fourXfourPaint1.color);
			PlayerPrefsX.SetColor("fourXfourPaint2PP", fourXfourPaint2.color);
		}
		if (currentSelected == 15) {
			truckPaint1.color = truckPaintColours1 [paintColourButton];
			PlayerPrefsX.SetColor("truckPaint1PP", truckPaint1.color);
		}
		toggleTicks();
	}
	
	/// <summary>
	/// Marks the saved colour and the locked colours, then paints the six buttons with the first
	/// palette of the selected car. The second and later palettes of multi-material cars are never
	/// shown on the buttons.
	/// </summary>
	public void updatePaintButtonColours(){
		toggleTicks ();
		togglePadlocks ();
		if (currentSelected == 0) {
			paintButton1.defaultColor = carPaintColours1 [0];
			paintButton2.defaultColor = carPaintColours1 [1];
			paintButton3.defaultColor = carPaintColours1 [2];
			paintButton4.defaultColor = carPaintColours1 [3];
			paintButton5.defaultColor = carPaintColours1 [4];
			paintButton6.defaultColor = carPaintColours1 [5];
		}
		if (currentSelected == 1) {
			paintButton1.defaultColor = tractorPaintColours1 [0];
			paintButton2.defaultColor = tractorPaintColours1 [1];
			paintButton3.defaultColor = tractorPaintColours1 [2];
			paintButton4.defaultColor = tractorPaintColours1 [3];
			paintButton5.defaultColor = tractorPaintColours1 [4];
			paintButton6.defaultColor = tractorPaintColours1 [5];
		}
		if (currentSelected == 2) {
			paintButton1.defaultColor = pickupPaintColours1 [0];
			paintButton2.defaultColor = pickupPaintColours1 [1];
			paintButton3.defaultColor = pickupPaintColours1 [2];
			paintButton4.defaultColor = pickupPaintColours1 [3];
			paintButton5.defaultColor = pickupPaintColours1 [4];
			paintButton6.defaultColor = pickupPaintColours1 [5];
		}
		if (currentSelected == 3) {
			paintButton1.defaultColor = schoolBusPaintColours1 [0];
			paintButton2.defaultColor = schoolBusPaintColours1 [1];
			paintButton3.defaultColor = schoolBusPaintColours1 [2];
			paintButton4.defaultColor = schoolBusPaintColours1 [3];
			paintButton5.defaultColor = schoolBusPaintColours1 [4];
			paintButton6.defaultColor = schoolBusPaintColours1 [5];
		}
		if (currentSelected == 4) {
			paintButton1.defaultColor = cementMixerPaintColours1 [0];
			paintButton2.defaultColor = cementMixerPaintColours1 [1];
			paintButton3.defaultColor = cementMixerPaintColours1 [2];
			paintButton4.defaultColor = cementMixerPaintColours1 [3];
			paintButton5.defaultColor = cementMixerPaintColours1 [4];

			paintButton6.defaultColor = cementMixerPaintColours1 [5];
		}
		if (currentSelected == 5) {
			paintButton1.defaultColor = sportsCarPaintColours1 [0];
			paintButton2.defaultColor = sportsCarPaintColours1 [1];
			paintButton3.defaultColor = sportsCarPaintColours1 [2];
			paintButton4.defaultColor = sportsCarPaintColours1 [3];
			paintButton5.defaultColor = sportsCarPaintColours1 [4];
			paintButton6.defaultColor = sportsCarPaintColours1 [5];
		}
		if (currentSelected == 6) {
			paintButton1.defaultColor = camperVanPaintColours1 [0];
			paintButton2.defaultColor = camperVanPaintColours1 [1];
			paintButton3.defaultColor = camperVanPaintColours1 [2];
			paintButton4.defaultColor = camperVanPaintColours1 [3];
			paintButton5.defaultColor = camperVanPaintColours1 [4];
			paintButton6.defaultColor = camperVanPaintColours1 [5];
		}
		if (currentSelected == 7) {
			paintButton1.defaultColor = MonsterTruckPaintColours1 [0];
			paintButton2.defaultColor = MonsterTruckPaintColours1 [1];
			paintButton3.defaultColor = MonsterTruckPaintColours1 [2];
			paintButton4.defaultColor = MonsterTruckPaintColours1 [3];
			paintButton5.defaultColor = MonsterTruckPaintColours1 [4];
			paintButton6.defaultColor = MonsterTruckPaintColours1 [5];
		}
		if (currentSelected == 8) {
			paintButton1.defaultColor = iceCreamVanPaintColours1 [0];
			paintButton2.defaultColor = iceCreamVanPaintColours1 [1];
			paintButton3.defaultColor = iceCreamVanPaintColours1 [2];
			paintButton4.defaultColor = iceCreamVanPaintColours1 [3];
			paintButton5.defaultColor = iceCreamVanPaintColours1 [4];
			paintButton6.defaultColor = iceCreamVanPaintColours1 [5];
		}
		if (currentSelected == 9) {
			paintButton1.defaultColor = hotRodPaintColours1 [0];
			paintButton2.defaultColor = hotRodPaintColours1 [1];
			paintButton3.defaultColor = hotRodPaintColours1 [2];
			paintButton4.defaultColor = hotRodPaintColours1 [3];
			paintButton5.defaultColor = hotRodPaintColours1 [4];
			paintButton6.defaultColor = hotRodPaintColours1 [5];
		}
		if (currentSelected == 10) {
			paintButton1.defaultColor = taxiPaintColours1 [0];
			paintButton2.defaultColor = taxiPaintColours1 [1];
			paintButton3.defaultColor = taxiPaintColours1 [2];
			paintButton4.defaultColor = taxiPaintColours1 [3];
			paintButton5.defaultColor = taxiPaintColours1 [4];
			paintButton6.defaultColor = taxiPaintColours1 [5];
		}
		if (currentSelected == 11) {
			paintButton1.defaultColor = dumperTruckPaintColours1 [0];
			paintButton2.defaultColor = dumperTruckPaintColours1 [1];
			paintButton3.defaultColor = dumperTruckPaintColours1 [2];
			paintButton4.defaultColor = dumperTruckPaintColours1 [3];
			paintButton5.defaultColor = dumperTruckPaintColours1 [4];
			paintButton6.defaultColor = dumperTruckPaintColours1 [5];
		}
		if (currentSelected == 12) {
			paintButton1.defaultColor = londonBusPaintColours1 [0];
			paintButton2.defaultColor = londonBusPaintColours1 [1];
			paintButton3.defaultColor = londonBusPaintColours1 [2];
			paintButton4.defaultColor = londonBusPaintColours1 [3];
			paintButton5.defaultColor = londonBusPaintColours1 [4];
			paintButton6.defaultColor = londonBusPaintColours1 [5];
		}
		if (currentSelected == 13) {
			paintButton1.defaultColor = bugPaintColours1 [0];
			paintButton2.defaultColor = bugPaintColours1 [1];
			paintButton3.defaultColor = bugPaintColours1 [2];
			paintButton4.defaultColor = bugPaintColours1 [3];
			paintButton5.defaultColor = bugPaintColours1 [4];
			paintButton6.defaultColor = bugPaintColours1 [5];
		}
		if (currentSelected == 14) {
			paintButton1.defaultColor = fourXfourPaintColours1 [0];
			paintButton2.defaultColor = fourXfourPaintColours1 [1];
			paintButton3.defaultColor = fourXfourPaintColours1 [2];
			paintButton4.defaultColor = fourXfourPaintColours1 [3];
			paintButton5.defaultColor = fourXfourPaintColours1 [4];
			paintButton6.defaultColor = fourXfourPaintColours1 [5];
		}
		else if (currentSelected == 15) {
			paintButton1.defaultColor = truckPaintColours1 [0];
			paintButton2.defaultColor = truckPaintColours1 [1];
			paintButton3.defaultColor = truckPaintColours1 [2];
			paintButton4.defaultColor = truckPaintColours1 [3];
			paintButton5.defaultColor = truckPaintColours1 [4];
			paintButton6.defaultColor = truckPaintColours1 [5];
		}

		// Hover uses the button colour itself, and pressed adds 0.03 to each RGB channel clamped
		// to 1, keeping alpha. For example, (0.98, 0.5, 0.2) becomes (1.0, 0.53, 0.23).
		paintButton1.hover = paintButton1.defaultColor;
		paintButton1.pressed = new Color (Mathf.Clamp (paintButton1.defaultColor.r + .03f, 0, 1), Mathf.Clamp (paintButton1.defaultColor.g + .03f, 0, 1), Mathf.Clamp (paintButton1.defaultColor.b + .03f, 0, 1), paintButton1.defaultColor.a);

		paintButton2.hover = paintButton2.defaultColor;
		paintButton2.pressed = new Color (Mathf.Clamp (paintButton2.defaultColor.r + .03f, 0, 1), Mathf.Clamp (paintButton2.defaultColor.g + .03f, 0, 1), Mathf.Clamp (paintButton2.defaultColor.b + .03f, 0, 1), paintButton2.defaultColor.a);
		
		paintButton3.hover = paintButton3.defaultColor;
		paintButton3.pressed = new Color (Mathf.Clamp (paintButton3.defaultColor.r + .03f, 0, 1), Mathf.Clamp (paintButton3.defaultColor.g + .03f, 0, 1), Mathf.Clamp (paintButton3.defaultColor.b + .03f, 0, 1), paintButton3.defaultColor.a);

		paintButton4.hover = paintButton4.defaultColor;
		paintButton4.pressed = new Color (Mathf.Clamp (paintButton4.defaultColor.r + .03f, 0, 1), Mathf.Clamp (paintButton4.defaultColor.g + .03f, 0, 1), Mathf.Clamp (paintButton4.defaultColor.b + .03f, 0, 1), paintButton4.defaultColor.a);

		paintButton5.hover = paintButton5.defaultColor;
		paintButton5.pressed = new Color (Mathf.Clamp (paintButton5.defaultColor.r + .03f, 0, 1), Mathf.Clamp (paintButton5.defaultColor.g + .03f, 0, 1), Mathf.Clamp (paintButton5.defaultColor.b + .03f, 0, 1), paintButton5.defaultColor.a);
		
		paintButton6.hover = paintButton6.defaultColor;
		paintButton6.pressed = new Color (Mathf.Clamp (paintButton6.defaultColor.r + .03f, 0, 1), Mathf.Clamp (paintButton6.defaultColor.g + .03f, 0, 1), Mathf.Clamp (paintButton6.defaultColor.b + .03f, 0, 1), paintButton6.defaultColor.a);
	}

	/// <summary>
	/// Shows the padlock or price overlay for colours 2 to 6 unless the car's flag, such as
	/// "5paint3" for car 5, equals 1. A missing key reads as 0 and so stays locked.
	/// </summary>
	void togglePadlocks(){
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "paint2") == 1) {
			paint2PriceButton.SetActive(false);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "paint2") != 1) {
			paint2PriceButton.SetActive(true);
		}

		if (PlayerPrefs.GetInt (currentSelected.ToString () + "paint3") == 1) {
			paint3PriceButton.SetActive(false);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "paint3") != 1) {
			paint3PriceButton.SetActive(true);
		}

		if (PlayerPrefs.GetInt (currentSelected.ToString () + "paint4") == 1) {
			paint4PriceButton.SetActive(false);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "paint4") != 1) {
			paint4PriceButton.SetActive(true);
		}

		if (PlayerPrefs.GetInt (currentSelected.ToString () + "paint5") == 1) {
			paint5PriceButton.SetActive(false);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "paint5") != 1) {
			paint5PriceButton.SetActive(true);
		}

		if (PlayerPrefs.GetInt (currentSelected.ToString () + "paint6") == 1) {
			paint6PriceButton.SetActive(false);
		}
		if (PlayerPrefs.GetInt (currentSelected.ToString () + "paint6") != 1) {
			paint6PriceButton.SetActive(true);
		}
	}

	/// <summary>
	/// Called from Start to reapply saved paint to the shared materials. A stored colour is applied
	/// only if its grayscale is not 0, so one that reads back as black (red, green and blue all
	/// zero) is skipped and the material keeps its current colour. Each key is read twice: once to
	/// test it and once to assign it.
	/// </summary>
	public void setSavedPaintColours(){
		if (PlayerPrefsX.GetColor ("carPaint1PP").grayscale != 0) {
			carPaint1.color = PlayerPrefsX.GetColor ("carPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("tractorPaint1PP").grayscale != 0) {
			tractorPaint1.color = PlayerPrefsX.GetColor ("tractorPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("tractorPaint2PP").grayscale != 0) {
			tractorPaint2.color = PlayerPrefsX.GetColor ("tractorPaint2PP");
		}
		if (PlayerPrefsX.GetColor ("pickupPaint1PP").grayscale != 0) {
			pickupPaint1.color = PlayerPrefsX.GetColor ("pickupPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("schoolBusPaint1PP").grayscale != 0) {
			schoolBusPaint1.color = PlayerPrefsX.GetColor ("schoolBusPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("cementMixerPaint1PP").grayscale != 0) {
			cementMixerPaint1.color = PlayerPrefsX.GetColor ("cementMixerPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("cementMixerPaint2PP").grayscale != 0) {
			cementMixerPaint2.color = PlayerPrefsX.GetColor ("cementMixerPaint2PP");
		}
		if (PlayerPrefsX.GetColor ("sportsCarPaint1PP").grayscale != 0) {
			sportsCarPaint1.color = PlayerPrefsX.GetColor ("sportsCarPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("sportsCarPaint2PP").grayscale != 0) {
			sportsCarPaint2.color = PlayerPrefsX.GetColor ("sportsCarPaint2PP");
		}
		if (PlayerPrefsX.GetColor ("sportsCarPaint3PP").grayscale != 0) {
			sportsCarPaint3.color = PlayerPrefsX.GetColor ("sportsCarPaint3PP");
		}
		if (PlayerPrefsX.GetColor ("camperVanPaint1PP").grayscale != 0) {
			camperVanPaint1.color = PlayerPrefsX.GetColor ("camperVanPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("camperVanPaint2PP").grayscale != 0) {
			camperVanPaint2.color = PlayerPrefsX.GetColor ("camperVanPaint2PP");
		}
		if (PlayerPrefsX.GetColor ("MonsterTruckPaint1PP").grayscale != 0) {
			MonsterTruckPaint1.color = PlayerPrefsX.GetColor ("MonsterTruckPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("iceCreamVanPaint1PP").grayscale != 0) {
			iceCreamVanPaint1.color = PlayerPrefsX.GetColor ("iceCreamVanPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("iceCreamVanPaint2PP").grayscale != 0) {
			iceCreamVanPaint2.color = PlayerPrefsX.GetColor ("iceCreamVanPaint2PP");
		}
		if (PlayerPrefsX.GetColor ("iceCreamVanPaint3PP").grayscale != 0) {
			iceCreamVanPaint3.color = PlayerPrefsX.GetColor ("iceCreamVanPaint3PP");
		}
		if (PlayerPrefsX.GetColor ("iceCreamVanPaint4PP").grayscale != 0) {
			iceCreamVanPaint4.color = PlayerPrefsX.GetColor ("iceCreamVanPaint4PP");
		}
		if (PlayerPrefsX.GetColor ("hotRodPaint1PP").grayscale != 0) {
			hotRodPaint1.color = PlayerPrefsX.GetColor ("hotRodPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("hotRodPaint2PP").grayscale != 0) {
			hotRodPaint2.color = PlayerPrefsX.GetColor ("hotRodPaint2PP");
		}
		if (PlayerPrefsX.GetColor ("taxiPaint1PP").grayscale != 0) {
			taxiPaint1.color = PlayerPrefsX.GetColor ("taxiPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("dumperTruckPaint1PP").grayscale != 0) {
			dumperTruckPaint1.color = PlayerPrefsX.GetColor ("dumperTruckPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("londonBusPaint1PP").grayscale != 0) {
			londonBusPaint1.color = PlayerPrefsX.GetColor ("londonBusPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("londonBusPaint2PP").grayscale != 0) {
			londonBusPaint2.color = PlayerPrefsX.GetColor ("londonBusPaint2PP");
		}
		if (PlayerPrefsX.GetColor ("bugPaint1PP").grayscale != 0) {
			bugPaint1.color = PlayerPrefsX.GetColor ("bugPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("fourXfourPaint1PP").grayscale != 0) {
			fourXfourPaint1.color = PlayerPrefsX.GetColor ("fourXfourPaint1PP");
		}
		if (PlayerPrefsX.GetColor ("fourXfourPaint2PP").grayscale != 0) {
			fourXfourPaint2.color = PlayerPrefsX.GetColor ("fourXfourPaint2PP");
		}
		if (PlayerPrefsX.GetColor ("truckPaint1PP").grayscale != 0) {
			truckPaint1.color = PlayerPrefsX.GetColor ("truckPaint1PP");
		}
	}
}
