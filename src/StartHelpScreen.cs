/*
 * Toggles a "don't show" tick and saves ShowHelp as 0 when ticked and 1 otherwise; the tick starts
 * unticked.
 */
using UnityEngine;

public class StartHelpScreen : MonoBehaviour
{
	public GameObject tickObj;
	bool dontShowTicked = false;

	public void ToggleDontShowBox()
	{
		dontShowTicked = !dontShowTicked;
		tickObj.SetActive(dontShowTicked);
		// Toggle bool == 0 false, 1 true
		PlayerPrefs.SetInt("ShowHelp", dontShowTicked ? 0 : 1);
	}
}
