/*
 * Collects every ShopButton under the shop panel, inactive ones included, and refreshes their
 * price labels once the store's item list has arrived; before that, UpdateLabels does nothing.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour
{
	public GameObject shopPanelObj;
	ShopButton[] shopButtons;

	void Start()
	{
		shopButtons = shopPanelObj.GetComponentsInChildren<ShopButton>(true);
		UpdateLabels();
	}

	public void UpdateLabels()
	{
		if(MyUnityIAPManager.gotItemList)
		{
			foreach(ShopButton button in shopButtons)
			{
				button.UpdateLabel();
			}
		}
	}
}
