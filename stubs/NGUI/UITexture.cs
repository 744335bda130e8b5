// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// A widget that shows a whole texture.
/// </summary>
public class UITexture : UIWidget
{
	public Texture mainTexture;
}
