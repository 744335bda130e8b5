/*
 * Checks that a new session opens on the main menu with the purchase manager initialized, the GAv3
 * object present and the 100-coin price filled in.
 */
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartHandsOverToTheMainMenuWithTheStoreReady()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			Assert.Equal((int)Levels.MainMenu, SceneManager.GetActiveScene().buildIndex);
			Assert.True(MyUnityIAPManager.IsInitialized());
			Assert.NotNull(GameObject.Find("GAv3"));
			Assert.Equal("$0.79", Session.FindAny("Coins_100_Item/Label_Price").GetComponent<UILabel>().text);
		}
	}
}
