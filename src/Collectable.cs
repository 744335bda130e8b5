using UnityEngine;

public class Collectable : MonoBehaviour
{
	/// <summary>
	/// Removes the picked-up object.
	/// </summary>
	public void Collected()
	{
		Destroy(gameObject);
	}
}
