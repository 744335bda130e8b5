/*
 * Shop item button: UpdateLabel shows the store price for its item, and a click logs an analytics
 * event for that item and starts the purchase.
 */
using UnityEngine;

public class ShopButton : MonoBehaviour
{
	public MyUnityIAPManager.Purchasable itemType;
	public UILabel priceLabel;

	public void UpdateLabel()
	{
		priceLabel.text = MyUnityIAPManager.GetPrice(itemType);
	}

	void OnClick()
	{
		// Without a connection only the no-internet popup is shown; with one, the press is logged
		// even if the store is not yet initialized, in which case no purchase starts.
		if(InternetStateManager.HaveInternetConnection())
		{
			switch(itemType)
			{
				case(MyUnityIAPManager.Purchasable.oneHundredCoins):
					GoogleAnalyticsManager.LogButtonPress("Buy_100_Coins");
				break;
				case(MyUnityIAPManager.Purchasable.fiveHundredCoins):
					GoogleAnalyticsManager.LogButtonPress("Buy_500_Coins");
					break;
				case(MyUnityIAPManager.Purchasable.oneThousandCoins):
					GoogleAnalyticsManager.LogButtonPress("Buy_1000_Coins");
					break;
				case(MyUnityIAPManager.Purchasable.removeAds):
					// Remove-ads logging is handed to a RemoveAdsButton component on the same
					// object.
					GetComponent<RemoveAdsButton>().SendEventToGA();
					break;
				case(MyUnityIAPManager.Purchasable.hotRodCar):
					GoogleAnalyticsManager.LogButtonPress("Buy_Hot_Rod");
					break;
				case(MyUnityIAPManager.Purchasable.twoThousandFiveHundredCoins):
					GoogleAnalyticsManager.LogButtonPress("Buy_2500_Coins");
					break;
			}
			if(MyUnityIAPManager.IsInitialized())
			{
				MyUnityIAPManager.BuyItem(itemType);
			}
		}
		else
		{
			InternetStateManager.ShowNoInternetPopUp();
		}
	}
}
