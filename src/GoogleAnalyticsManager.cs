using UnityEngine;

public class GoogleAnalyticsManager : MonoBehaviour {

	/// <summary>
	/// Static so LogEvent can be called from any script; calls before Awake finds "GAv3" would
	/// fail.
	/// </summary>
	static GoogleAnalyticsV3 googleAnalytics = null;
	private static float timeOnGotFocus;

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad (gameObject);
		googleAnalytics = GameObject.Find ("GAv3").GetComponent<GoogleAnalyticsV3> ();
	}

	void OnApplicationFocus (bool focus) {
		if (focus) {
			LogEvent("App_Start", "App_Got_Focus", 0);
			timeOnGotFocus = Time.realtimeSinceStartup;
		}else{
			// Whole minutes since focus was gained, truncated, so a 90-second session logs 1.
			LogEvent ("App_Exit", "App_Lost_Focus", (int)((Time.realtimeSinceStartup - timeOnGotFocus)/60f)); //mins since the app got focus
		}
	}

	//template for logging in events relating to gameplay that will feed into key metrics and make decisions down the line
	//call from other scripts
	public static void LogEvent (string action, string label, long value = 0) {
		googleAnalytics.LogEvent ("Game_Event", action, label, value);
	}

	public static void LogScreenView (string screenName) {
		googleAnalytics.LogScreen (screenName);
	}

	public static void LogButtonPress (string buttonName) {
		googleAnalytics.LogEvent ("Button_Press", buttonName, "", 0);
	}
}
