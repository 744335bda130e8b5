/*
 * Forwards a car press or upgrades press to the GarageManager, along with the index set by Init.
 */
using UnityEngine;

public class GarageItem : MonoBehaviour {
	private int indexInItems;
	private GarageManager managerScript;
	
	public void Init(int i, GarageManager m)
	{
		indexInItems = i;
		managerScript = m;
	}
	
	public void Pressed () {
		managerScript.CarButtonPressed(indexInItems);
	}
	
	public void PressedUpgrades () {
		managerScript.upgradesPressed(indexInItems);
	}
}
