// Stand-in for the NGUI interface kit (plain, written from what the game's callers need).
using UnityEngine;

/// <summary>
/// Something drawn on the interface: colour (alpha is the colour's a), depth, size and the four
/// edge anchors.
/// </summary>
public class UIWidget : MonoBehaviour
{
	/// <summary>
	/// One edge's anchor: the transform it follows, where on it (0 = left/bottom, 1 = right/top)
	/// and a pixel offset.
	/// </summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.RoundToInt(absolute);
		}
	}

	public Color color = Color.white;
	public int depth = 0;
	public int width = 100;
	public int height = 100;

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}
