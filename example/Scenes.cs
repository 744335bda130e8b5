/*
 * Builds the loading, main menu and game scenes in code through SceneKit. The menu and game
 * builders first make the named objects and components and wire the references that SceneKit's
 * naming rule cannot supply. They then call Fill, which sets the remaining unset fields, and
 * finally adjust objects that only Fill creates. Register stores the highscore server address and
 * registers the three builders with EngineHost under the Levels values. Shared helpers build the
 * shop panel, score menus, tabs, spawners and their prefabs, and they assign button colours by
 * field name. Explicit wiring must come before Fill, because Fill skips any field already set.
 */
using System.Reflection;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds scenes 0 (loading), 1 (main menu) and 2 (game) the way their scene files would: the
	/// objects the scripts find by name, the components they expect, prefabs with the children the
	/// scripts look up, arrays as long as the scripts index them, and the scene's values.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Indexed by car number in CarButton, so this array and carPrices need at least
		/// CarScript.numCars entries or the garage loop throws.
		/// </summary>
		public static readonly string[] carNames = { "CAR", "TRACTOR", "PICKUP TRUCK", "SCHOOL BUS", "CEMENT MIXER", "SPORTS CAR", "CAMPER VAN", "MONSTER TRUCK", "ICE-CREAM VAN", "HOT ROD", "TAXI", "DUMPER TRUCK", "LONDON BUS", "BUG", "4 x 4", "TRUCK" };
		/// <summary>
		/// The zero prices line up with car 0 and with the ice-cream van (8) and hot rod (9).
		/// CarButton gives those two cars an unlock method other than coins.
		/// </summary>
		public static readonly int[] carPrices = { 0, 250, 500, 750, 1000, 1250, 1500, 2000, 0, 0, 2500, 3000, 3500, 4000, 4500, 5000 };
		/// <summary>
		/// Car numbers into carNames: 8 is "ICE-CREAM VAN", 9 is "HOT ROD", 5 is "SPORTS CAR".
		/// </summary>
		public const int iceCreamVan = 8, hotRod = 9, sportsCar = 5;

		/// <summary>
		/// Each pressed shade is a darker version of its base colour; Colours chooses between the
		/// two by whether a field's name contains "pressed".
		/// </summary>
		static readonly Color green = new Color(0.2f, 0.8f, 0.2f), greenPressed = new Color(0.1f, 0.6f, 0.1f);
		static readonly Color red = new Color(0.9f, 0.2f, 0.2f), redPressed = new Color(0.7f, 0.1f, 0.1f);
		static readonly Color orange = new Color(1f, 0.6f, 0f), orangePressed = new Color(0.8f, 0.45f, 0f);

		/// <summary>The highscore server that GlobalHighscores talks to.</summary>
		public static string highscoresUrl;

		/// <summary>
		/// Menus copies highscoresUrl into GlobalHighscores while a scene is being built, so the
		/// address must be set before the menu or game scene is built.
		/// </summary>
		public static void Register(string serverUrl)
		{
			highscoresUrl = serverUrl;
			// The Levels values are cast to int and used as the scene numbers.
			EngineHost.RegisterScene((int)Levels.Loading, BuildLoading);
			EngineHost.RegisterScene((int)Levels.MainMenu, BuildMainMenu);
			EngineHost.RegisterScene((int)Levels.Game, BuildGame);
		}

		/// <summary>
		/// Fill is never called here, so the kit sets none of these scripts' object fields.
		/// </summary>
		static void BuildLoading()
		{
			SceneKit kit = new SceneKit();
			kit.Obj<LoadingScene>("Loading");
			kit.Obj<UnityAdsManager>("UnityAdsManager");
			// Both components share the one GAv3 object.
			GameObject ga = kit.Obj("GAv3");
			kit.Add<GoogleAnalyticsV3>(ga);
			kit.Add<GoogleAnalyticsManager>(ga);
			// The AudioSource goes on the same object as ButtonSoundManager.
			GameObject buttonSound = kit.Obj("ButtonSoundManager");
			kit.Add<AudioSource>(buttonSound);
			kit.Add<ButtonSoundManager>(buttonSound);
			kit.Obj<MyUnityIAPManager>("StoreManager");
		}

		static void BuildMainMenu()
		{
			SceneKit kit = new SceneKit();
			GameObject scripts = kit.Obj("Scripts");
			GameObject uiRoot = kit.Obj("UI Root");
			GameObject panel = kit.Obj("Panel", uiRoot);
			// The shop is built inactive under Panel with the home location passed to its
			// remove-ads button.
			GameObject shop = ShopPanel(kit, panel, RemoveAdsButton.ButtonLocations.home);
			kit.Obj("Panel_NoInternetPopUp", uiRoot, false);
			// Sharing the existing shop under this name makes Fill give fields named shopPanelObj
			// this panel instead of creating an empty child.
			kit.Share("shopPanelObj", shop);
			// Share returns its object, so one inactive Panel_Garage serves fields named both
			// garagePanel and garagePanelObj.
			kit.Share("garagePanel", kit.Share("garagePanelObj", kit.Obj("Panel_Garage", panel, false)));

			// Every menu script sits on Scripts. When a Fill-made child is first requested, it is
			// created under the object of the script whose field requests it.
			kit.Add<MainMenuManager>(scripts);
			kit.Add<introScript>(scripts);
			GarageManager garage = kit.Add<GarageManager>(scripts);
			Upgrades upgrades = kit.Add<Upgrades>(scripts);
			GarageImages images = kit.Add<GarageImages>(scripts);
			Colours(kit.Add<SettingsMenu>(scripts));
			kit.Add<ShopManager>(scripts);
			kit.Add<AndroidQuit>(scripts);
			Menus(kit, scripts);

			// the garage: one model per car under the spinning parent, with its extras
			GameObject carRotateParent = kit.Obj("carRotateParent");
			// Shared under two names, so fields called carRotateParent and carParent both get this
			// object.
			kit.Share("carRotateParent", carRotateParent);
			kit.Share("carParent", carRotateParent);
			Animation garageAnim = kit.Obj<Animation>("carAniParent");
			garageAnim.AddClip(new AnimationClip(), "Garage_Open");
			// Reparenting under the animated object makes the Garage_Open animation carry all the
			// car models with it.
			carRotateParent.transform.SetParent(garageAnim.transform, false);
			SpinCar spin = kit.Obj<SpinCar>("CarSpinContainer");
			spin.carRotateParent = carRotateParent.transform;
			kit.Add<BoxCollider>(spin.gameObject);
			Camera home = kit.Obj<Camera>("cameraHome");
			// The MainCamera tag lets Camera.main find this camera.
			home.tag = "MainCamera";
			kit.Share("cameraHome", home.gameObject);
			images.carAniParent = garageAnim;

			// Every per-car array is sized to CarScript.numCars and filled slot by slot in the
			// loop below.
			garage.selectableCars = new GarageManager.SelectableCar[CarScript.numCars];
			images.cars = new GameObject[CarScript.numCars];
			images.cams = new Camera[CarScript.numCars];
			images.carDoorsLeft = new GameObject[CarScript.numCars];
			images.carDoorsRight = new GameObject[CarScript.numCars];
			images.camStartPos = new Vector3[CarScript.numCars];
			images.carStartPos = new Vector3[CarScript.numCars];
			upgrades.bullbars = new GameObject[CarScript.numCars];
			upgrades.skull = new GameObject[CarScript.numCars];
			upgrades.spoiler1 = new GameObject[CarScript.numCars];
			upgrades.spoiler2 = new GameObject[CarScript.numCars];
			upgrades.gasCan1 = new GameObject[CarScript.numCars];
			upgrades.gasCan2 = new GameObject[CarScript.numCars];
			// garagePanelObj was already shared at the Panel_Garage line, so Shared returns that
			// panel; the panel argument is used only when the name is missing.
			GameObject carList = kit.Obj("CarList", kit.Shared("garagePanelObj", panel));
			for (int i = 0; i < CarScript.numCars; i++)
			{
				// Only model 0 starts active; every extra on a model starts inactive.
				GameObject model = kit.Obj("CarModel_" + i, carRotateParent, i == 0);
				images.cars[i] = model;
				images.cams[i] = kit.Obj<Camera>("GarageCam_" + i);
				images.carDoorsLeft[i] = kit.Obj("DoorLeft", model);
				images.carDoorsRight[i] = kit.Obj("DoorRight", model);
				upgrades.bullbars[i] = kit.Obj("Bullbar", model, false);
				upgrades.skull[i] = kit.Obj("Skull", model, false);
				upgrades.spoiler1[i] = kit.Obj("Spoiler1", model, false);
				upgrades.spoiler2[i] = kit.Obj("Spoiler2", model, false);
				upgrades.gasCan1[i] = kit.Obj("GasCan1", model, false);
				upgrades.gasCan2[i] = kit.Obj("GasCan2", model, false);
				// CarButton also reads carNames[i] and carPrices[i], so those arrays must cover
				// every i.
				garage.selectableCars[i] = CarButton(kit, carList, i, model);
			}
			// The tag goes on the sports car's first spoiler only; its second, separate spoiler is
			// the SportsCarSpoiler child below.
			upgrades.spoiler1[sportsCar].tag = "sports_car_spoiler";
			upgrades.sportsCarSpoiler = kit.Obj("SportsCarSpoiler", images.cars[sportsCar]);

			// upgrade tabs take presses through their colliders; swatches 1 to 6
			foreach (string tab in new[] { "paintTab", "speedTab", "boostTab", "strengthTab" })
			{
				// Shared creates a child of Scripts named after the tab, and Fill later gives
				// fields of that name the same object, collider included.
				kit.Add<BoxCollider>(kit.Shared(tab, scripts));
			}
			upgrades.paintTicks = new GameObject[6];
			// The ticks are named PaintTick_1 to PaintTick_6 and all start hidden under the one
			// paintContent object.
			for (int i = 0; i < 6; i++) upgrades.paintTicks[i] = kit.Obj("PaintTick_" + (i + 1), kit.Shared("paintContent", scripts), false);
			int seed = 0;
			foreach (FieldInfo f in typeof(Upgrades).GetFields())
			{
				// seed rises by one for each Color[] field found, so the first such field gets
				// palette 0, the next palette 1, and so on.
				if (f.FieldType == typeof(Color[])) f.SetValue(upgrades, Palette(seed++));
			}
			// Colours runs before the fixed garage colours below, so those four assignments keep
			// their values.
			Colours(upgrades);
			Colours(garage);
			garage.selectedBGColour = new Color(1f, 0.9f, 0.3f);
			garage.boughtColour = Color.white;
			garage.notBoughtColour = Color.grey;
			garage.silhouetteColour = Color.black;

			// settings: the five toggles forward clicks to SettingsMenu
			foreach (SettingsMenu.SettingType setting in System.Enum.GetValues(typeof(SettingsMenu.SettingType)))
			{
				// One toggle is made for each SettingType value, named "Toggle_" plus the value.
				kit.Obj<SettingsToggleButton>("Toggle_" + setting, panel).toggleButtonType = setting;
			}
			// Made inactive under Scripts and shared so fields named menuMusicObj get this
			// AudioSource's object.
			kit.Share("menuMusicObj", kit.Obj<AudioSource>("menuMusicObj", scripts, false).gameObject);
			kit.Obj<ButtonSoundOnClick>("Button_Click", panel);

			// the social tab and a button that hides a panel
			SocialTab social = kit.Obj<SocialTab>("SocialTab", panel);
			// Obj leaves every tween disabled through Add, so this slide runs only when something
			// plays it.
			social.tabTween = kit.Obj<TweenPosition>("Tab", social.gameObject);
			social.tabTween.to = new Vector3(0, 300, 0);
			social.tabTween.duration = 0.3f;
			// The EventDelegate names the method as a string, so renaming TabTweenFinished breaks
			// this call without a compile error.
			social.tabTween.onFinished.Add(new EventDelegate(social, "TabTweenFinished"));
			social.whiteBGTween = kit.Obj<TweenAlpha>("WhiteBG", social.gameObject, false);
			kit.Add<UIPanel>(social.whiteBGTween.gameObject);
			social.whiteBGTween.to = 0.6f;
			social.whiteBGTween.duration = 0.3f;
			SetPanelAlphaOnClick hide = kit.Obj<SetPanelAlphaOnClick>("Button_HidePopup", panel);
			hide.panel = kit.Obj<UIPanel>("Panel_Popup", panel);

			// Everything wired above survives because Fill skips set fields; anything created
			// after this call is not filled.
			kit.Fill();
			// the tabs take presses again once the panel has slid in or out
			upgrades.upgradesTween.onFinished.Add(new EventDelegate(upgrades, "enableTabColliders"));
			// SetInactive indexes the shared map directly, so each name must have been shared,
			// here by Fill, or it throws.
			kit.SetInactive("quitBoxObj", "restorePurchasesTickObj");
			foreach (string alphaZero in new[] { "purchaseConfirmPanel", "notEnoughCoinsPanel", "unlockAllAchievementsPanel", "upgradesPanel", "paintContent", "speedContent", "boostContent", "strengthContent", "fbLogoutPopupPanel" })
			{
				// This relies on Fill having put a UIPanel on the object of that name. A name no
				// field uses would get a fresh child without a panel, and alpha would then be set
				// on null.
				kit.Shared(alphaZero, scripts).GetComponent<UIPanel>().alpha = 0f;
			}
			// the settings toggles start on: ON and green
			SettingsMenu settings = scripts.GetComponent<SettingsMenu>();
			// These toggles and their labels, sprites and buttons come from Fill, which builds
			// each nested settings class under a child named after its field.
			foreach (SettingsMenu.ToggleButton toggle in new[] { settings.soundToggleButton, settings.helpScreenToggleButton, settings.altitudeBarToggleButton, settings.distanceBarToggleButton, settings.friendsProgressToggleButton })
			{
				toggle.onOffLabel.text = "ON";
				// The chained assignment puts the same green in the sprite colour, the default
				// colour and the hover colour.
				toggle.buttonSprite.color = toggle.buttonScript.defaultColor = toggle.buttonScript.hover = green;
				toggle.buttonScript.pressed = greenPressed;
			}
		}

		/// <summary>
		/// Builds one garage list item named Car_i with its parts, and ties it to that car's model,
		/// name and price.
		/// </summary>
		static GarageManager.SelectableCar CarButton(SceneKit kit, GameObject list, int i, GameObject model)
		{
			GameObject item = kit.Obj("Car_" + i, list);
			GarageManager.SelectableCar car = new GarageManager.SelectableCar
			{
				garageItemScript = kit.Add<GarageItem>(item),
				bgSprite = kit.Obj<UISprite>("Sprite_BG", item),
				carSprite = kit.Obj<UITexture>("Texture_Car", item),
				priceObj = kit.Obj("Price", item),
				selectObj = kit.Obj("Select", item),
				tickObj = kit.Obj("Tick", item, false),
				tickFadedObj = kit.Obj("TickFaded", item, false),
				buyButton = kit.Obj<UISprite>("Button_Buy", item),
				upgradeButton = kit.Obj("Button_Upgrades", item, false),
				outlineObj = kit.Obj("Outline", item, false),
				carName = carNames[i],
				price = carPrices[i],
				carMenuModel = model,
				unlockMethod = i == iceCreamVan ? GarageManager.UnlockType.achievement : i == hotRod ? GarageManager.UnlockType.money : GarageManager.UnlockType.coins,
				itemToPurchase = MyUnityIAPManager.Purchasable.hotRodCar
			};
			// Set after the initializer, because the label is parented to car.priceObj, which does
			// not exist until the initializer has run.
			car.priceLabel = kit.Obj<UILabel>("Label_Price", car.priceObj);
			return car;
		}

		/// <summary>Six swatch colours; the seed keeps each palette different.</summary>
		static Color[] Palette(int seed)
		{
			Color[] colours = new Color[6];
			// Red wraps through % 1, green rises from 0.2 and blue falls from 0.9. With seed 1 and
			// i 2 the result is (0.37, 0.44, 0.7); with seed 10 and i 5 the red term is 1.45,
			// which wraps to 0.45.
			for (int i = 0; i < 6; i++) colours[i] = new Color((seed * 0.07f + i * 0.15f) % 1f, 0.2f + i * 0.12f, 0.9f - i * 0.1f);
			return colours;
		}

		/// <summary>The green, red and orange button colours that many scripts share.</summary>
		static void Colours(object script)
		{
			// Only public Color fields are checked, by lower-cased name prefix:
			// "greenPressedColour" gets greenPressed and "redColour" gets red. A field named
			// "buttonGreen" stays unchanged because it does not start with a colour.
			foreach (FieldInfo f in script.GetType().GetFields())
			{
				if (f.FieldType != typeof(Color)) continue;
				string n = f.Name.ToLower();
				bool pressed = n.Contains("pressed");
				if (n.StartsWith("green")) f.SetValue(script, pressed ? greenPressed : green);
				else if (n.StartsWith("red")) f.SetValue(script, pressed ? redPressed : red);
				else if (n.StartsWith("orange")) f.SetValue(script, pressed ? orangePressed : orange);
			}
		}

		/// <summary>The shop panel with one button per store item; the owned-once items show a tick when bought.</summary>
		static GameObject ShopPanel(SceneKit kit, GameObject parent, RemoveAdsButton.ButtonLocations location)
		{
			GameObject shop = kit.Obj("Panel_Shop", parent, false);
			GameObject scroll = kit.Obj("Panel_ShopScrollView", shop);
			kit.Add<UIScrollView>(scroll);
			// The item type is cast from the index, so this order must match
			// MyUnityIAPManager.Purchasable: index 3 is removeAds and index 4 is hotRodCar.
			string[] names = { "Coins_100_Item", "Coins_500_Item", "Coins_1000_Item", "Remove_Ads_Item", "Hot_Rod_Item", "Coins_2500_Item" };
			for (int i = 0; i < names.Length; i++)
			{
				GameObject item = kit.Obj(names[i], scroll);
				ShopButton button = kit.Add<ShopButton>(item);
				button.itemType = (MyUnityIAPManager.Purchasable)i;
				button.priceLabel = kit.Obj<UILabel>("Label_Price", item);
				// Only the remove-ads item records which screen it sits on.
				if (button.itemType == MyUnityIAPManager.Purchasable.removeAds) kit.Add<RemoveAdsButton>(item).location = location;
				if (button.itemType == MyUnityIAPManager.Purchasable.removeAds || button.itemType == MyUnityIAPManager.Purchasable.hotRodCar)
				{
					LifetimePurchaseShopItem owned = kit.Add<LifetimePurchaseShopItem>(item);
					// The tick replaces this price label once the item is owned.
					owned.priceObj = button.priceLabel.gameObject;
					owned.tickObj = kit.Obj("Sprite_Tick", item, false);
				}
			}
			// The lookup works because Hot_Rod_Item is one of the names made above.
			kit.Obj<UISprite>("sprite_car", scroll.transform.Find("Hot_Rod_Item").gameObject).color = Color.black;
			return shop;
		}

		/// <summary>The statistics, achievements and highscores menu on Scripts: three tabs, and the
		/// leaderboards behind the first.</summary>
		static void Menus(SceneKit kit, GameObject scripts)
		{
			StatisticsWindow stats = kit.Add<StatisticsWindow>(scripts);
			AchievementsWindow achievements = kit.Add<AchievementsWindow>(scripts);
			kit.Add<HighscoresManager>(scripts);
			GlobalHighscores global = kit.Add<GlobalHighscores>(scripts);
			FBFriendScores friends = kit.Add<FBFriendScores>(scripts);
			// Reads the address that Register stored.
			global.url = highscoresUrl;
			global.playerBGColour = friends.playerBGColour = new Color(1f, 0.9f, 0.3f);
			global.altBGColour = friends.altBGColour = new Color(0.85f, 0.85f, 0.85f);

			// The row is a prefab shared as friendScorePrefab, so fields of that name get the
			// prefab rather than a scene child.
			GameObject row = kit.Prefab("ScoreRow");
			kit.Add<UIWidget>(row);
			ScoreRowChildren(kit, row);
			kit.Share("friendScorePrefab", row);
			// userScoreBox is an in-scene object with the same children as a score row.
			GameObject userBox = kit.Share("userScoreBox", kit.Obj("userScoreBox", scripts));
			kit.Add<UIWidget>(userBox);
			ScoreRowChildren(kit, userBox);

			GameObject ach = kit.Prefab("AchievementRow");
			kit.Add<UIWidget>(ach);
			kit.Obj<UILabel>("Label_achievement", ach);
			// The shadow sprite is nested under Sprite_achievement_on.
			kit.Obj<UISprite>("Sprite_achievement_shadow", kit.Obj<UISprite>("Sprite_achievement_on", ach).gameObject);
			kit.Obj("Sprite_star", ach, false);
			kit.Obj("Sprite_achievement_off", ach);
			achievements.achievementPrefab = ach;
			achievements.achievementsGrid = kit.Obj<UIGrid>("achievementsGrid", scripts);
			achievements.achievementsScrollView = kit.Obj<UIScrollView>("achievementsScrollView", scripts);
			achievements.greenColour = green;
			achievements.normalColour = Color.white;
			stats.statsScrollView = kit.Obj<UIScrollView>("statsScrollView", scripts);

			TabbedMenu menu = kit.Add<TabbedMenu>(scripts);
			// The leading null pairs the highscores tab with no scroll view; stats and
			// achievements get theirs, in tab order.
			menu.tabs = Tabs(kit, scripts, new[] { "Tab_Highscores", "Tab_Stats", "Tab_Achievements" }, null, stats.statsScrollView, achievements.achievementsScrollView);
			menu.statsButton = kit.Obj<UIButton>("statsButton", scripts);
			kit.Add<UISprite>(menu.statsButton.gameObject);
			MenuColours(menu);
		}

		static void ScoreRowChildren(SceneKit kit, GameObject row)
		{
			// Children goes through Path, which makes each missing child and then adds the
			// component.
			kit.Children<UILabel>(row, "Label_Rank", "Label_Name", "Label_Score");
			kit.Children<UISprite>(row, "Car_Sprite", "Sprite_BG");
			kit.Children<UITexture>(row, "Texture_ProfilePic");
		}

		static TabbedMenu.Tab[] Tabs(SceneKit kit, GameObject parent, string[] names, params UIScrollView[] scrolls)
		{
			// Tab i gets scrolls[i] when one was passed and null otherwise. The game scene's
			// two-tab call passes none, so both of its tabs get null.
			TabbedMenu.Tab[] tabs = new TabbedMenu.Tab[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				GameObject tab = kit.Obj(names[i], parent);
				tabs[i] = new TabbedMenu.Tab
				{
					tabPanel = kit.Add<UIPanel>(tab),
					tabSprite = kit.Obj<UISprite>("Sprite_Tab", tab),
					contentPanel = kit.Obj<UIPanel>("Content", tab),
					scrollView = scrolls.Length > i ? scrolls[i] : null,
					notSelectedColour = Color.grey
				};
				// The tab sprite gets a UIButton alongside its sprite.
				kit.Add<UIButton>(tabs[i].tabSprite.gameObject);
			}
			return tabs;
		}

		static void MenuColours(TabbedMenu menu)
		{
			// Colours runs first, so the selected and pressed colours set after it take effect.
			Colours(menu);
			menu.selectedColour = Color.white;
			menu.pressedColour = Color.grey;
		}

		static void BuildGame()
		{
			SceneKit kit = new SceneKit();
			GameObject scripts = kit.Obj("Scripts");
			GameObject uiRoot = kit.Obj("UI Root");
			// The same shop as the menu's, but its remove-ads button is marked as on the game over
			// screen.
			GameObject shop = ShopPanel(kit, uiRoot, RemoveAdsButton.ButtonLocations.gameOver);
			kit.Share("shopPanelObj", shop);
			kit.Obj("Panel_RemoveAdsPopUp", uiRoot, false);
			kit.Obj("Panel_NoInternetPopUp", uiRoot, false);

			// the car and the bird that replaces it in the bonus level
			GameObject car = kit.Obj("Car_Plane");
			kit.Add<CarScript>(car);
			// The car starts at (-1.5, 1, 0).
			car.transform.position = new Vector3(-1.5f, 1f, 0);
			// Fields named carObj and carPlaneObject both get this one car.
			kit.Share("carObj", car);
			kit.Share("carPlaneObject", car);
			GameObject bird = BonusBird(kit);

			Camera cam = kit.Obj<Camera>("Main Camera");
			cam.tag = "MainCamera";
			cam.fieldOfView = 30f;
			cam.transform.position = new Vector3(2f, 3f, -6f);
			// The follow camera targets the car made above.
			kit.Add<FollowCamera>(cam.gameObject).target = car.transform;
			kit.Add<CamSetup>(cam.gameObject);
			// For a Transform field named mainCamTransform, Fill's Make returns the shared
			// object's transform, so both names resolve to this camera.
			kit.Share("mainCamTransform", cam.gameObject);
			kit.Share("mainCam", cam.gameObject);

			SoundManager sounds = kit.Obj<SoundManager>("Sounds");
			sounds.musicObj = kit.Obj("musicObj", sounds.gameObject, false);
			// Music starts inactive at volume 0.8.
			kit.Add<AudioSource>(sounds.musicObj).volume = 0.8f;

			// managers on Scripts
			kit.Add<Pause>(scripts);
			kit.Add<LevelManager>(scripts);
			GameManager manager = kit.Add<GameManager>(scripts);
			kit.Add<CoinManager>(scripts);
			kit.Add<StatsManager>(scripts);
			GameOver gameOver = kit.Add<GameOver>(scripts);
			GameOverFooter footer = kit.Add<GameOverFooter>(scripts);
			GameOverHeader header = kit.Add<GameOverHeader>(scripts);
			PrizeWheel wheel = kit.Add<PrizeWheel>(scripts);
			BonusTokens tokens = kit.Add<BonusTokens>(scripts);
			BonusLevel bonus = kit.Add<BonusLevel>(scripts);
			HighscoreProgressBar progress = kit.Add<HighscoreProgressBar>(scripts);
			HighscoreRibbonSpawner ribbon = kit.Add<HighscoreRibbonSpawner>(scripts);
			kit.Add<HeightProgressBar>(scripts).maxHeight = 15f;
			PowerupsScreen powerups = kit.Add<PowerupsScreen>(scripts);
			kit.Add<ShopManager>(scripts);
			kit.Add<AndroidQuit>(scripts);
			Menus(kit, scripts);
			// Gives each of these five scripts the shared button colours by field name.
			foreach (object script in new object[] { gameOver, footer, wheel, bonus, powerups }) Colours(script);

			// spawners: coins, tokens, seagulls, enemies and the land after the start land
			MovingObjectSpawner coins = Spawner(kit, "CoinSpawner", Coin(kit), true);
			MovingObjectSpawner tokenSpawner = Spawner(kit, "TokenSpawner", Moving(kit, "Token", 0, 0), true);
			// Tokens appear between 20 and 40 seconds apart.
			tokenSpawner.minTimeBetweenSpawns = 20f;
			tokenSpawner.maxTimeBetweenSpawns = 40f;
			MovingObjectSpawner seagulls = Spawner(kit, "SeagullSpawner", Seagull(kit), true);
			MovingObjectSpawner enemies = Spawner(kit, "EnemySpawner", Balloon(kit), true);
			// The land spawner starts disabled and is handed to StartLand below.
			MovingObjectSpawner land = Spawner(kit, "LandSpawner", Moving(kit, "Land", 0, 0), false);
			// Equal minimum and maximum fix every land piece at height -1.
			land.minYPos = land.maxYPos = -1f;
			StartLand startLand = kit.Obj<StartLand>("StartLand");
			startLand.landSpawnerScript = land;
			bonus.startLandObj = startLand.gameObject;
			bonus.coinSpawnerScript = coins;
			// The coin spawner is left out of this list; BonusLevel receives it separately through
			// coinSpawnerScript.
			bonus.spawnersToDisable = new[] { tokenSpawner.gameObject, seagulls.gameObject, enemies.gameObject, land.gameObject };
			tokens.tokenSpawnerScript = tokenSpawner;
			bonus.musicSource = sounds.musicObj.GetComponent<AudioSource>();
			bonus.fastMusic = new AudioClip { name = "FastMusic" };
			bonus.bonusHelpScreenObj = kit.Obj("bonusHelpScreenObj", scripts, false);
			kit.Add<UIPanel>(bonus.bonusHelpScreenObj);
			FadeOut(kit.Add<TweenAlpha>(bonus.bonusHelpScreenObj));

			// the power-ups screen: shield, boost, magnet, and the help screen the run starts from
			string[] names = { "SHIELD", "BOOST", "MAGNET" }, keys = { "NumberOfShields", "NumberOfBoosts", "NumberOfMagnets" };
			// Index i pairs names[i] with keys[i], so SHIELD uses NumberOfShields, BOOST uses
			// NumberOfBoosts and MAGNET uses NumberOfMagnets.
			powerups.powerups = new PowerupsScreen.PowerupStuff[3];
			// Created now under Scripts and shared, so fields named powerupsHomeObj later get this
			// same object.
			GameObject home = kit.Shared("powerupsHomeObj", scripts);
			for (int i = 0; i < 3; i++)
			{
				GameObject button = kit.Obj("Powerup_" + names[i], home);
				powerups.powerups[i] = new PowerupsScreen.PowerupStuff
				{
					numAvailableLabel = kit.Obj<UILabel>("Label_Count", button),
					buttonScript = kit.Add<UIButton>(button),
					buttonSprite = kit.Add<UISprite>(button),
					onOffLabel = kit.Obj<UILabel>("Label_OnOff", button),
					buyObjParent = kit.Obj("Buy", button),
					buyOptionsObj = kit.Obj("BuyOptions_" + names[i], scripts, false),
					powerupName = names[i],
					numAvailPlayerPrefKey = keys[i]
				};
			}
			GameObject help = kit.Obj("startHelpPanelObj", scripts, false);
			kit.Add<StartHelpScreen>(help).tickObj = kit.Obj("Tick", help, false);
			// FadeOut returns its tween, so the help panel's fade is also the game manager's
			// helpPanelTween.
			manager.helpPanelTween = FadeOut(kit.Add<TweenAlpha>(help));
			powerups.startHelpPanelObj = help;
			kit.Add<UIPanel>(help);

			// game over screen, its footer popup and header menus
			gameOver.restartButton = kit.Obj<UISprite>("restartButton", scripts).transform;
			kit.Add<UIButton>(gameOver.restartButton.gameObject);
			gameOver.fbShareBtnSprite = kit.Obj<UISprite>("fbShareBtnSprite", scripts);
			kit.Add<UIButton>(gameOver.fbShareBtnSprite.gameObject);
			gameOver.gameOverPanel = kit.Obj<UIPanel>("gameOverPanel", scripts, false);
			footer.tips = new[] { "TIP: TILT TO FLY HIGHER", "TIP: COLLECT COINS TO BUY CARS", "TIP: POWERUPS LAST ONE RUN" };
			GameObject symbol = kit.Obj("achievementSymbolObj", scripts, false);
			TweenScale symbolScale = kit.Add<TweenScale>(symbol);
			symbolScale.from = Vector3.zero;
			symbolScale.to = Vector3.one;
			// The achievement symbol grows from nothing to full size in half a second.
			symbolScale.duration = 0.5f;
			symbolScale.onFinished.Add(new EventDelegate(footer, "AchievementIconScaleTweenFinished"));
			TweenTransform symbolMove = kit.Add<TweenTransform>(symbol);
			symbolMove.from = kit.Obj("SymbolCentre", scripts).transform;
			symbolMove.to = kit.Obj("SymbolCorner", scripts).transform;
			// The corner target sits at (-400, 250, 0).
			symbolMove.to.position = new Vector3(-400, 250, 0);
			symbolMove.duration = 0.5f;
			symbolMove.onFinished.Add(new EventDelegate(footer, "AchievementIconPosTweenFinished"));
			footer.achievementSymbolObj = symbol;
			GameObject white = kit.Share("whiteOverlayObj", kit.Obj("whiteOverlayObj", scripts, false));
			kit.Add<UIPanel>(white);
			FadeOut(kit.Add<TweenAlpha>(white));
			// The top bar slides from 150 to 400 and the bottom bar from -150 to -400.
			footer.topBarTransform = Bar(kit, "topBarTransform", 150f, 400f);
			footer.bottomBarTransform = Bar(kit, "bottomBarTransform", -150f, -400f);
			AchievementParticles fireworks = kit.Obj<AchievementParticles>("fireworkParticles", scripts, false);
			fireworks.fireworkTrailPrefab = kit.Prefab("FireworkTrail");
			// Trails ignore gravity; their motion depends only on the force limits set below.
			kit.Add<Rigidbody>(fireworks.fireworkTrailPrefab).useGravity = false;
			kit.Add<Firework>(fireworks.fireworkTrailPrefab);
			fireworks.fireworkExplosionPrefab = kit.Prefab("FireworkExplosion");
			kit.Add<ParticleSystem>(fireworks.fireworkExplosionPrefab);
			fireworks.minTimeBetweenFireworks = 0.3f;
			fireworks.maxTimeBetweenFireworks = 0.6f;
			// Equal limits give every trail a lifetime of exactly one second.
			fireworks.minTrailLifetime = fireworks.maxTrailLifetime = 1f;
			fireworks.minXForce = -2f;
			fireworks.maxXForce = 2f;
			fireworks.minYForce = 5f;
			fireworks.maxYForce = 8f;
			footer.fireworkParticles = fireworks.gameObject;
			TabbedMenu scoresMenu = kit.Obj<TabbedMenu>("ScoresMenu", scripts);
			// No scroll views are passed, so both score tabs get none.
			scoresMenu.tabs = Tabs(kit, scoresMenu.gameObject, new[] { "Tab_Friends", "Tab_Global" });
			MenuColours(scoresMenu);
			header.scoresMenuScript = scoresMenu;

			// the prize wheel: eight segments, the stop button and the prize screen
			wheel.wheelTransform = kit.Obj<AudioSource>("wheelTransform", scripts).transform;
			wheel.segmentTextures = new UITexture[8];
			for (int i = 0; i < 8; i++) wheel.segmentTextures[i] = kit.Obj<UITexture>("Segment_" + i, wheel.wheelTransform.gameObject);
			wheel.radialGlowTween = kit.Obj<TweenScale>("radialGlowTween", scripts, false);
			wheel.starParticlesPrefab = kit.Prefab("StarParticles");

			// in-run bars: the car's slider bumps when it passes a friend; the flag starts at the best, the bar's end
			progress.carSprite = kit.Obj<UISprite>("carSprite", scripts);
			TweenScale bump = kit.Add<TweenScale>(progress.carSprite.gameObject);
			bump.from = Vector3.one;
			// The car marker scales up by 1.3 over 0.2 seconds.
			bump.to = new Vector3(1.3f, 1.3f, 1f);
			bump.duration = 0.2f;
			progress.slidersParentObj = kit.Obj("slidersParentObj", scripts);
			kit.Add<UIWidget>(progress.slidersParentObj);
			progress.carPosSlider = kit.Obj<UISlider>("carPosSlider", progress.slidersParentObj);
			progress.flagPosSlider = kit.Obj<UISlider>("flagPosSlider", progress.slidersParentObj);
			progress.flagPosSlider.value = 1f;
			GameObject friendSlider = kit.Prefab("FriendSlider");
			kit.Add<UISlider>(friendSlider);
			GameObject bar = kit.Obj("Sprite_bar_progress_friend", friendSlider);
			kit.Add<UIWidget>(bar);
			// Path creates friend_thumb_parent on the first path and finds it on the next two, so
			// all three textures share one parent.
			kit.Children<UITexture>(bar, "friend_thumb_parent/Texture_ProfilePic", "friend_thumb_parent/Texture_ProfilePicWhite", "friend_thumb_parent/Texture_ProfilePicShadow");
			progress.friendSliderPrefab = friendSlider;
			GameObject ribbonPrefab = kit.Prefab("HighscoreRibbon");
			kit.Obj<Animation>("Anim", ribbonPrefab).AddClip(new AnimationClip(), "Base Stack");
			ribbon.ribbonPrefab = ribbonPrefab;
			ribbon.car = car.transform;
			GameObject distLabel = kit.Obj("Label_Distance", scripts);
			kit.Add<UILabel>(distLabel);
			// Both tweens share the label's object and start disabled.
			ribbon.distLabelScaleTween = kit.Add<TweenScale>(distLabel);
			ribbon.distLabelColourTween = kit.Add<TweenColor>(distLabel);

			// the bonus level's timer, tokens and HUD
			BonusTimer timer = kit.Obj<BonusTimer>("BonusTimer", uiRoot);
			timer.timerLabel = kit.Obj<UILabel>("Label_Timer", timer.gameObject);
			kit.Add<TweenScale>(timer.timerLabel.gameObject).to = new Vector3(1.5f, 1.5f, 1f);
			kit.Add<TweenColor>(timer.timerLabel.gameObject).to = Color.red;
			timer.birdTransform = bird.transform;
			// KillingCar is a root object that starts inactive.
			timer.killingCarTransform = kit.Obj("KillingCar", null, false).transform;
			tokens.filledTokenObjs = new GameObject[3];
			tokens.emptyTokenObjs = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				tokens.filledTokenObjs[i] = kit.Obj("Token_Filled_" + i, scripts);
				// Filled tokens start invisible at alpha 0.
				kit.Add<UISprite>(tokens.filledTokenObjs[i]).alpha = 0f;
				kit.Add<TweenScale>(tokens.filledTokenObjs[i]).to = new Vector3(1.4f, 1.4f, 1f);
				// Read back with GetComponent because the Add result above was used only to set
				// the scale target.
				tokens.filledTokenObjs[i].GetComponent<TweenScale>().duration = 0.3f;
				tokens.emptyTokenObjs[i] = kit.Obj("Token_Empty_" + i, scripts);
			}

			// Runs before Fill, so these hand-made references are kept.
			Effects(kit, car);
			kit.Fill();
			// Every name must have been shared by Fill or by Share, or SetInactive throws.
			kit.SetInactive("quitBoxObj", "newHighscoreObj", "iceCreamVanPopupObj", "confettiObj", "bonusIconObj", "statsMenuPanelObj", "scoresmenuPanelObj",
				"notEnoughCoinsPanelObj", "purchaseConfirmPanelObj", "powerupsContentObject", "rateContentObject", "textObjectsParent", "achievementUnlockedLabel",
				"achievementNameLabel", "prizeWheelParentObj", "screen2Parent", "screen2StopButtonObj", "screen3Parent", "birdScreenPressObj", "birdHeightThumbObj",
				"bonusRadialGlow", "soundOffSprite", "soundOffShadowSprite", "confettiObj");
			// These three adjust TweenAlpha components that Fill put on its shared objects, so
			// they must follow Fill.
			kit.Shared("gameUIPanelTween", scripts).GetComponent<TweenAlpha>().from = 1f;
			kit.Shared("pauseBtnPaneltween", scripts).GetComponent<TweenAlpha>().from = 1f;
			kit.Shared("prizeWheelSubParentTween", scripts).GetComponent<TweenAlpha>().to = 1f;
		}

		static TweenAlpha FadeOut(TweenAlpha tween)
		{
			// Fades from fully opaque to transparent over 0.3 seconds; the tween is returned for
			// further use.
			tween.from = 1f;
			tween.to = 0f;
			tween.duration = 0.3f;
			return tween;
		}

		/// <summary>A bar of the achievement popup that slides from the middle out to its edge.</summary>
		static Transform Bar(SceneKit kit, string name, float from, float to)
		{
			// Find requires GameOverFooter to be on a scene object already, and the bar is
			// parented to that object.
			TweenPosition slide = kit.Obj<TweenPosition>(name, kit.Find<GameOverFooter>().gameObject);
			slide.from = new Vector3(0, from, 0);
			slide.to = new Vector3(0, to, 0);
			slide.duration = 0.3f;
			return slide.transform;
		}

		static GameObject BonusBird(SceneKit kit)
		{
			// The bird starts inactive at (-2, 5, 0) and is shared as bonusBirdObj.
			GameObject bird = kit.Obj("Bird_Bonus", null, false);
			bird.transform.position = new Vector3(-2f, 5f, 0f);
			BonusBirdControl control = kit.Add<BonusBirdControl>(bird);
			control.flapStrength = 5f;
			kit.Add<Rigidbody>(bird).useGravity = false;
			// The bird's collider starts disabled.
			kit.Add<BoxCollider>(bird).enabled = false;
			kit.Add<AudioSource>(bird);
			GameObject model = kit.Obj("CarJump_bird_001_FBX", bird);
			kit.Add<Renderer>(model);
			kit.Add<Animation>(model).AddClip(new AnimationClip(), "Flap");
			control.flapAudio = kit.Obj<AudioSource>("FlapAudio", bird);
			control.shadowTransform = kit.Obj("BirdShadow").transform;
			control.splashPrefab = kit.Prefab("Splash");
			control.birdParticlesPrefab = kit.Prefab("BirdParticles");
			kit.Share("bonusBirdObj", bird);
			return bird;
		}

		static MovingObjectSpawner Spawner(SceneKit kit, string name, GameObject prefab, bool enabled)
		{
			MovingObjectSpawner spawner = kit.Obj<MovingObjectSpawner>(name);
			spawner.objectPrefab = prefab;
			// A spawner built with enabled false stays idle until something enables it.
			spawner.enabled = enabled;
			return spawner;
		}

		static GameObject Moving(SceneKit kit, string name, float minSpeed, float maxSpeed)
		{
			GameObject prefab = kit.Prefab(name);
			// Speeds are chosen between the given minimum and maximum; coins, tokens and land pass
			// 0 for both.
			MovingObject moving = kit.Add<MovingObject>(prefab);
			moving.minSpeed = minSpeed;
			moving.maxSpeed = maxSpeed;
			return prefab;
		}

		static GameObject Coin(SceneKit kit)
		{
			GameObject coin = Moving(kit, "Coin", 0, 0);
			coin.tag = "coin";
			kit.Add<Collectable>(coin);
			BoxCollider box = kit.Add<BoxCollider>(coin);
			// A trigger half a unit on each side, tagged "coin".
			box.isTrigger = true;
			box.size = new Vector3(0.5f, 0.5f, 0.5f);
			return coin;
		}

		/// <summary>A seagull: each child model flaps at the bird's own speed.</summary>
		static GameObject Seagull(SceneKit kit)
		{
			GameObject gull = Moving(kit, "Seagull", 1f, 3f);
			kit.Add<Bird>(gull);
			kit.Obj<Animation>("Seagull_Model", gull).AddClip(new AnimationClip(), "Base Stack");
			return gull;
		}

		/// <summary>An enemy balloon with a random colour and matching death particles.</summary>
		static GameObject Balloon(SceneKit kit)
		{
			GameObject enemy = Moving(kit, "Balloon", 0.5f, 1f);
			RandomEnemyColour colour = kit.Add<RandomEnemyColour>(enemy);
			colour.enemyScript = kit.Add<Enemy>(enemy);
			colour.enemyRenderer = kit.Add<Renderer>(enemy);
			// Texture i and death prefab i share the same index, so both arrays must stay the same
			// length.
			colour.colourTextures = new Texture[3];
			colour.colourDeathParticlesPrefabs = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				colour.colourTextures[i] = new Texture2D(1, 1) { name = "Balloon_" + i };
				colour.colourDeathParticlesPrefabs[i] = kit.Prefab("BalloonDeath_" + i);
			}
			return enemy;
		}

		/// <summary>The water with a buoy on it, and the car's skidmarks.</summary>
		static void Effects(SceneKit kit, GameObject car)
		{
			GameObject water = kit.Obj("Water");
			// Water is on layer 4, and the buoy's mask 1 << 4 = 16 selects only that layer.
			water.layer = 4;
			kit.Add<BoxCollider>(water).size = new Vector3(200f, 1f, 10f);
			water.transform.position = new Vector3(0, -1f, 0);
			BuoyScript buoy = kit.Obj<BuoyScript>("Buoy");
			buoy.smoothSpeed = 0.5f;
			buoy.waterLayer = 1 << 4;
			buoy.raycasterObject = kit.Obj("Raycaster", buoy.gameObject).transform;
			// The raycaster sits five units above the buoy.
			buoy.raycasterObject.localPosition = new Vector3(0, 5f, 0);

			Skidmarks skid = kit.Obj<Skidmarks>("Skidmarks");
			skid.startIsland = kit.Obj("StartIsland");
			skid.carObject = car.transform;
			skid.frontWheelsPos = kit.Obj("FrontWheels", car).transform;
			// The front and back wheel points lie 0.6 either way along x, and the left and right
			// points 0.4 either way along z, all 0.3 below the car's centre.
			skid.frontWheelsPos.localPosition = new Vector3(0.6f, -0.3f, 0);
			skid.backWheelsPos = kit.Obj("BackWheels", car).transform;
			skid.backWheelsPos.localPosition = new Vector3(-0.6f, -0.3f, 0);
			skid.leftWheelPos = kit.Obj("LeftWheel", car).transform;
			skid.leftWheelPos.localPosition = new Vector3(0, -0.3f, 0.4f);
			skid.rightWheelPos = kit.Obj("RightWheel", car).transform;
			skid.rightWheelPos.localPosition = new Vector3(0, -0.3f, -0.4f);
			// Both skidmark systems start inactive under the Skidmarks object.
			skid.skidmarkLeft = kit.Obj<ParticleSystem>("SkidmarkLeft", skid.gameObject, false).gameObject;
			skid.skidmarkRight = kit.Obj<ParticleSystem>("SkidmarkRight", skid.gameObject, false).gameObject;
		}
	}
}
