// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// A widget that shows text.
/// </summary>
public class UILabel : UIWidget
{
	public string text = "";
}
