using UnityEngine;

/// <summary>
/// The coin balance in the game scene, kept in PlayerPrefs "Coins" and shown on the coins label.
/// </summary>
public class CoinManager : MonoBehaviour
{
	/// <summary>
	/// Coins collected in the current run.
	/// </summary>
	public static int coinsLastPlay;

	public UILabel coinsLabel;

	void Awake()
	{
		coinsLastPlay = 0;
	}

	void Start()
	{
		UpdateCoinsLabel();
	}

	public int GetNumCoins()
	{
		return PlayerPrefs.GetInt("Coins", 0);
	}

	public void CoinCollected()
	{
		coinsLastPlay++;
		AddCoins(1);
	}

	public void CoinsAdded(int num)
	{
		AddCoins(num);
	}

	public void AddCoinsWithoutParticles(int num)
	{
		AddCoins(num);
	}

	public void PowerupPurchased(int price)
	{
		AddCoins(-price);
	}

	void AddCoins(int num)
	{
		PlayerPrefs.SetInt("Coins", GetNumCoins() + num);
		UpdateCoinsLabel();
	}

	void UpdateCoinsLabel()
	{
		coinsLabel.text = GetNumCoins().ToString();
	}
}
