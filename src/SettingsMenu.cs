/*
 * Drives the settings screen: five on/off toggles stored as 0/1 ints in PlayerPrefs, the Facebook
 * login and logout buttons, a restore-purchases tick and analytics logging. Start reads the stored
 * values and flips each toggle whose value is below 1. SettingTogglePressed, reached through
 * SettingsToggleButton, flips a button's look and then saves its new state, and SettingsClosed
 * reports every toggle's final state. The settingsMenuOpen and onSettingsTab flags are kept by the
 * open, close and tab handlers, so regaining app focus re-checks the Facebook login state only
 * while the settings tab is showing.
 */
using UnityEngine;
using Facebook.Unity;

public class SettingsMenu : MonoBehaviour {

	/// <summary>
	/// Groups the widgets of one toggle; on starts true and is flipped only by
	/// ToggleButtonAppearance, so it mirrors the visible state.
	/// </summary>
	[System.Serializable]
	public class ToggleButton
	{
		public UISprite buttonSprite;
		public UIButton buttonScript;
		public UILabel onOffLabel;
		[HideInInspector]
		public bool on = true;
	}

	/// <summary>
	/// Identifies which toggle was pressed; SettingsToggleButton passes one of these to
	/// SettingTogglePressed.
	/// </summary>
	public enum SettingType
	{
		sound, helpScreen, altitudeBar, distanceBar, friendsProgress
	}

	public ToggleButton soundToggleButton;
	public ToggleButton helpScreenToggleButton;
	public ToggleButton altitudeBarToggleButton;
	public ToggleButton distanceBarToggleButton;
	public ToggleButton friendsProgressToggleButton;

	/// <summary>
	/// Colours applied to every toggle: green while on, red while off, each with a normal and a
	/// pressed shade.
	/// </summary>
	public Color greenNormalColour;
	public Color greenPressedColor;
	public Color redNormalColour;
	public Color redPressedColour;

	public GameObject menuMusicObj;
	public UIPanel fbLogoutPopupPanel;
	public GameObject fbLogoutButton;
	public GameObject fbLoginButton;
	public GameObject restorePurchasesTickObj;

	/// <summary>
	/// Together with onSettingsTab this gates the login re-check in OnApplicationFocus;
	/// onSettingsTab starts true, so the first CreditsTabPressed switches tabs.
	/// </summary>
	bool settingsMenuOpen = false;
	bool onSettingsTab = true;

	void Start()
	{
		// A missing key defaults to 1, so only a stored value below 1 turns a setting off.
		// ToggleButtonAppearance flips rather than sets, so each stored-off toggle is flipped
		// exactly once here from its default on state.
		if(PlayerPrefs.GetInt("SoundOn", 1) < 1)
		{
			AudioListener.volume = 0f;
			ToggleButtonAppearance(soundToggleButton);
			// ToggleSound then reads the now false flag, writes 0 back and keeps the listener
			// volume at 0.
			ToggleSound();
		}

		// The menu music is activated only after the volume above has been settled.
		menuMusicObj.SetActive(true);

		// Toggle bool = 0 for false, 1 for true
		if(PlayerPrefs.GetInt("ShowHelp", 1) < 1)
		{
			ToggleButtonAppearance(helpScreenToggleButton);
		}

		if(PlayerPrefs.GetInt("ShowHeightBar", 1) < 1)
		{
			ToggleButtonAppearance(altitudeBarToggleButton);
		}

		if(PlayerPrefs.GetInt("ShowProgressBar", 1) < 1)
		{
			ToggleButtonAppearance(distanceBarToggleButton);
		}

		if(PlayerPrefs.GetInt("ShowFriendsProgress", 1) < 1)
		{
			ToggleButtonAppearance(friendsProgressToggleButton);
		}
	}

	public void SettingTogglePressed(SettingType type)
	{
		// The appearance is flipped first because each Toggle method reads the button's updated on
		// flag to decide what to store.
		switch(type)
		{
			case(SettingType.sound):
				ToggleButtonAppearance(soundToggleButton);
				ToggleSound();
				break;
			case(SettingType.helpScreen):
				ToggleButtonAppearance(helpScreenToggleButton);
				ToggleHelpScreen();
				break;
			case(SettingType.altitudeBar):
				ToggleButtonAppearance(altitudeBarToggleButton);
				ToggleAltitudeBar();
				break;
			case(SettingType.distanceBar):
				ToggleButtonAppearance(distanceBarToggleButton);
				ToggleDistanceBar();
				break;
			case(SettingType.friendsProgress):
				ToggleButtonAppearance(friendsProgressToggleButton);
				ToggleFriendsProgress();
				break;
		}
	}

	/// <summary>
	/// Flips the button's state and restyles its idle, hover and pressed colours, sprite tint and
	/// ON/OFF label to match; calling it twice restores the original look.
	/// </summary>
	void ToggleButtonAppearance(ToggleButton button)
	{
		button.on = !button.on;
		button.buttonScript.defaultColor = button.on ? greenNormalColour : redNormalColour;
		button.buttonScript.hover = button.on ? greenNormalColour : redNormalColour;
		button.buttonScript.pressed = button.on ? greenPressedColor : redPressedColour;
		button.buttonSprite.color = button.on ? greenNormalColour : redNormalColour;
		button.onOffLabel.text = button.on ? "ON" : "OFF";
	}

	/// <summary>
	/// Saves the sound flag and sets the global listener volume: 1 when on, 0 when off.
	/// </summary>
	void ToggleSound()
	{
		if(soundToggleButton.on)
		{
			PlayerPrefs.SetInt("SoundOn", 1);
			AudioListener.volume = 1f;
		}
		else
		{
			PlayerPrefs.SetInt("SoundOn", 0);
			AudioListener.volume = 0;
		}
	}

	/// <summary>
	/// This and the next three methods only store the flag as 1 or 0 under the key Start reads;
	/// they change nothing on screen beyond the button itself.
	/// </summary>
	void ToggleHelpScreen()
	{
		PlayerPrefs.SetInt("ShowHelp", helpScreenToggleButton.on ? 1 : 0);
	}

	void ToggleAltitudeBar()
	{
		PlayerPrefs.SetInt("ShowHeightBar", altitudeBarToggleButton.on ? 1 : 0);
	}

	void ToggleDistanceBar()
	{
		PlayerPrefs.SetInt("ShowProgressBar", distanceBarToggleButton.on ? 1 : 0);
	}

	void ToggleFriendsProgress()
	{
		PlayerPrefs.SetInt("ShowFriendsProgress", friendsProgressToggleButton.on ? 1 : 0);
	}

	public void SettingsTabPressed()
	{
		// Only a switch from the credits tab counts: it logs the screen view once and refreshes
		// the Facebook buttons; pressing the active tab does nothing.
		if(onSettingsTab == false)
		{
			GoogleAnalyticsManager.LogScreenView("Settings");
			onSettingsTab = true;
			CheckLoginState();
		}
	}

	public void CreditsTabPressed()
	{
		if(onSettingsTab)
		{
			GoogleAnalyticsManager.LogScreenView("Credits");
			onSettingsTab = false;
		}
	}

	public void SettingsOpened()
	{
		// Marks the menu open so focus changes re-check login, and syncs the login and logout
		// buttons at once.
		settingsMenuOpen = true;
		CheckLoginState();
	}

	public void SettingsClosed()
	{
		settingsMenuOpen = false;
		// Hides the restore tick, so on a later visit it shows only after RestorePurchasesComplete
		// runs again.
		restorePurchasesTickObj.SetActive(false);

		// Each toggle's final state is reported once per close, with a value of 0, rather than on
		// every press.
		GoogleAnalyticsManager.LogEvent("Settings_Sound_State", soundToggleButton.on ? "On" : "Off", 0);
		GoogleAnalyticsManager.LogEvent("Settings_Help_Screen_State", helpScreenToggleButton.on ? "On" : "Off", 0);
		GoogleAnalyticsManager.LogEvent("Settings_Altitude_Bar_State", altitudeBarToggleButton.on ? "On" : "Off", 0);
		GoogleAnalyticsManager.LogEvent("Settings_Distance_Bar_State", distanceBarToggleButton.on ? "On" : "Off", 0);
		GoogleAnalyticsManager.LogEvent("Settings_Friends_Progress_State", friendsProgressToggleButton.on ? "On" : "Off", 0);
	}

	public void FBLoginPressed()
	{
		GoogleAnalyticsManager.LogButtonPress("FB_Login_Home_Settings");
		FacebookStuff.LoginFromSettings();
	}

	public void FBLogoutPressed()
	{
		// Shows the confirmation popup by raising its alpha; the confirm and deny handlers hide it
		// again by setting alpha to 0.
		fbLogoutPopupPanel.alpha = 1;
	}

	public void ConfirmFBLogoutPressed()
	{
		GoogleAnalyticsManager.LogButtonPress("FB_Logout");
		FB.LogOut();
		// After logging out, the buttons are swapped directly instead of through CheckLoginState.
		fbLogoutButton.SetActive(false);
		fbLoginButton.SetActive(true);
		fbLogoutPopupPanel.alpha = 0;
	}

	public void DenyFBLogoutPressed()
	{
		fbLogoutPopupPanel.alpha = 0;
	}

	public void CheckLoginState()
	{
		// The logout button shows only when there is a connection and Facebook reports a login;
		// offline, the login button is shown even for a logged-in user.
		if(InternetStateManager.HaveInternetConnection() && FB.IsLoggedIn)
		{
			fbLoginButton.SetActive(false);
			fbLogoutButton.SetActive(true);
		}
		else
		{
			fbLogoutButton.SetActive(false);
			fbLoginButton.SetActive(true);
		}
	}

	void OnApplicationFocus(bool focus)
	{
		// Returning to the app re-syncs the buttons, but only while the settings tab of an open
		// menu is visible.
		if(focus == true && settingsMenuOpen == true && onSettingsTab == true)
		{
			Debug.Log("Settings App Focus, checking login state");
			CheckLoginState();
		}
	}

	public void RestorePurchasesPressed()
	{
		// The tick is cleared before the request so it reappears only when
		// RestorePurchasesComplete is called.
		restorePurchasesTickObj.SetActive(false);
		MyUnityIAPManager.RestorePurchases();
	}

	public void RestorePurchasesComplete()
	{
		restorePurchasesTickObj.SetActive(true);
	}
}
