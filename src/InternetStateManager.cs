using UnityEngine;

public class InternetStateManager : MonoBehaviour
{
	public static bool HaveInternetConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Shows the popup "Panel_NoInternetPopUp", a direct child of "UI Root".
	/// </summary>
	public static void ShowNoInternetPopUp()
	{
		GameObject.Find("UI Root").transform.Find("Panel_NoInternetPopUp").gameObject.SetActive(true);
	}
}
