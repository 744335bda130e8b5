using UnityEngine;

/// <summary>
/// The coin balance in the main menu, kept in PlayerPrefs "Coins" and shown on the coins label.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	public UILabel coinsLabel;

	void Start()
	{
		UpdateCoinsLabel();
	}

	public void CoinsSpent(int num)
	{
		PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) - num);
		UpdateCoinsLabel();
	}

	public void CoinsAdded(int num)
	{
		PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + num);
		UpdateCoinsLabel();
	}

	void UpdateCoinsLabel()
	{
		coinsLabel.text = PlayerPrefs.GetInt("Coins", 0).ToString();
	}
}
