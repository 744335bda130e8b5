/*
 * Logs an analytics button press naming where the remove-ads button sits; only the home and
 * powerups locations send an event.
 */
using UnityEngine;

public class RemoveAdsButton : MonoBehaviour 
{
	public enum ButtonLocations { home, powerups, gameOver, prompt };
	public ButtonLocations location;

	public void SendEventToGA()
	{
		switch(location)
		{
			case ButtonLocations.home:
				GoogleAnalyticsManager.LogButtonPress("Buy_Remove_Ads_Home");
				break;
			case ButtonLocations.powerups:
				GoogleAnalyticsManager.LogButtonPress("Buy_Remove_Ads_Powerups");
			break;
		}
	}
}
