using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;

/// <summary>
/// Scene 0: starts the store and Facebook, then loads the main menu.
/// </summary>
public class LoadingScene : MonoBehaviour
{
	void Start()
	{
		MyUnityIAPManager.Init();
		// A session kept from before needs the user's name for score submits.
		FB.Init(() => { if(FB.IsLoggedIn) FacebookStuff.ReadUsersName(); });
		SceneManager.LoadScene((int)Levels.MainMenu);
	}
}
