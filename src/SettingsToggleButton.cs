/*
 * Forwards a click on this button, tagged with its configured setting type, to the SettingsMenu on
 * the object named Scripts.
 */
using UnityEngine;

public class SettingsToggleButton : MonoBehaviour {

	public SettingsMenu.SettingType toggleButtonType;
	SettingsMenu settingsMenuScript;

	void Start()
	{
		settingsMenuScript = GameObject.Find("Scripts").GetComponent<SettingsMenu>();
	}

	void OnClick()
	{
		settingsMenuScript.SettingTogglePressed(toggleButtonType);
	}
}
