// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// A pressable button's colours: normal, under the pointer and pressed.
/// </summary>
public class UIButton : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
}
