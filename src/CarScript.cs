using UnityEngine;

/// <summary>
/// The car; only the members other scripts read are here.
/// </summary>
public class CarScript : MonoBehaviour
{
	/// <summary>
	/// One per car id in CarNames.
	/// </summary>
	public const int numCars = 16;

	/// <summary>
	/// Set by the power-ups screen for the next run.
	/// </summary>
	public static bool usingShieldPwrUp;
	public static bool usingBoostPwrUp;
	public static bool usingMagnetPwrUp;
}
