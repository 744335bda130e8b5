using UnityEngine;

// Causes a panel to have its alpha set when this script's object is clicked

public class SetPanelAlphaOnClick : MonoBehaviour 
{
	public UIPanel panel;
	public float alpha;

	/// <summary>
	/// NGUI calls OnClick through a message when this object's collider is clicked.
	/// </summary>
	void OnClick()
	{
		panel.alpha = alpha;
	}
}
