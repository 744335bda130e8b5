// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// Lays its children out in one column, top to bottom, one cell height apart.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	/// <summary>
	/// Puts the active children at (0, -i * cellHeight, 0) in child order.
	/// </summary>
	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
				continue;
			child.localPosition = new Vector3(0f, -i * cellHeight, 0f);
			i++;
		}
	}
}
