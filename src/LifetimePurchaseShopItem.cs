using UnityEngine;

/// <summary>
/// A shop item bought once for good.
/// </summary>
public class LifetimePurchaseShopItem : MonoBehaviour
{
	public GameObject priceObj;
	public GameObject tickObj;

	/// <summary>
	/// Shows the item as owned: the price goes and the tick shows.
	/// </summary>
	public void Purchased()
	{
		priceObj.SetActive(false);
		tickObj.SetActive(true);
	}
}
