using UnityEngine;

/// <summary>
/// Opens and closes the main menu's garage and shop panels.
/// </summary>
public class introScript : MonoBehaviour
{
	public static bool onGarageScreen;

	public GameObject garagePanelObj;
	public GameObject shopPanelObj;

	void Awake()
	{
		onGarageScreen = false;
	}

	public void openGarage()
	{
		garagePanelObj.SetActive(true);
		onGarageScreen = true;
	}

	public void closeGarage()
	{
		garagePanelObj.SetActive(false);
		onGarageScreen = false;

		// The garage previews hid every car and stopped the spin; home shows the selected car again.
		GarageManager garage = GetComponent<GarageManager>();
		garage.selectableCars[PlayerPrefs.GetInt("SelectedCar", 0)].carMenuModel.SetActive(true);
		garage.carHomeObject.SetActive(true);
		garage.spinCarScript.enabled = true;
	}

	public void OpenShop()
	{
		shopPanelObj.SetActive(true);
		shopPanelObj.transform.Find("Panel_ShopScrollView").GetComponent<UIScrollView>().ResetPosition();
	}
}
