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
	}

	public void OpenShop()
	{
		shopPanelObj.SetActive(true);
		shopPanelObj.transform.Find("Panel_ShopScrollView").GetComponent<UIScrollView>().ResetPosition();
	}
}
