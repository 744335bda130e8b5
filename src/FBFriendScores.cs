/*
 * Builds a friends leaderboard one row at a time. GetFriendHighscores shows the spinner and asks
 * FacebookStuff for scores, unless a score submission is in progress. Rows are added through
 * AddNewEntry, and pictures arrive later through AddProfilePic by row index. ResetScoreTable must
 * run before a new batch: it zeroes the rank counter, restarts the colour alternation and empties
 * the picture list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBFriendScores : MonoBehaviour
{

	public UIPanel friendScoresPanel;
	public UIGrid friendScoresGrid;
	public UIScrollView friendScoresScrollView;
	public GameObject friendScorePrefab;
	public Color altBGColour;
	public Color playerBGColour;
	public UILabel highscoreLabel;
	public GameObject loadingSpinner;

	public int maxNameLength = 20;

	/// <summary>
	/// Rows added since the last reset; the next row's rank label is this plus one.
	/// </summary>
	private int numEntries;
	private bool useAltColour = true;
	/// <summary>
	/// Picture widgets in the order rows were added, so index 0 in AddProfilePic is the rank 1 row.
	/// </summary>
	private List<UITexture> textures = new List<UITexture>();


	public void ResetScoreTable()
	{
		numEntries = 0;
		useAltColour = true;
		textures.Clear();
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in friendScoresGrid.transform)
			children.Add(child.gameObject);
		// Unity's Destroy removes the rows at the end of the frame, so they still sit under the
		// grid until then.
		children.ForEach(child => Destroy(child));
	}

	public void SetPanelVisible(bool visible)
	{
		friendScoresPanel.alpha = visible ? 1 : 0;
		if (visible)
			friendScoresScrollView.ResetPosition();
	}

	public void GetFriendHighscores()
	{
		if(!FacebookStuff.submittingScore)
		{
			SetSpinnerState(true);
			FacebookStuff.GetLeaderboardScores();
		}
	}

	public void SetSpinnerState(bool active)
	{
		loadingSpinner.SetActive(active);
	}

	public void RefreshHighscoreLabel()
	{
		if(highscoreLabel != null)
			highscoreLabel.text = "HIGHSCORE: " + PlayerPrefs.GetInt("Highscore", 0) + "m";
	}

	public void AddNewEntry(string fName, string score, string carUsed, bool isPlayer)
	{
		GameObject newScore = NGUITools.AddChild(friendScoresGrid.gameObject, friendScorePrefab);
		
		UIWidget widget = newScore.GetComponent<UIWidget>();
		widget.leftAnchor.Set(friendScoresScrollView.transform, 0f, 0f);
		widget.rightAnchor.Set(friendScoresScrollView.transform, 1f, 0f);

		newScore.transform.Find("Label_Rank").GetComponent<UILabel>().text = (numEntries + 1).ToString();
		newScore.transform.Find("Label_Name").GetComponent<UILabel>().text = fName.ToUpper();
		newScore.transform.Find("Label_Score").GetComponent<UILabel>().text = score + "m";
		newScore.transform.Find("Car_Sprite").GetComponent<UISprite>().spriteName = CarNames.carSpriteNames[carUsed];

		textures.Add(newScore.transform.Find("Texture_ProfilePic").GetComponent<UITexture>());

		if(isPlayer)
		{
			newScore.transform.Find("Sprite_BG").GetComponent<UISprite>().color = playerBGColour;
		}
		else if(useAltColour)
		{
			newScore.transform.Find("Sprite_BG").GetComponent<UISprite>().color = altBGColour;
		}

		// Flips for every row, the player's included, so rows 1, 3 and 5 get altBGColour unless
		// one of them is the player's row.
		useAltColour = !useAltColour;


		friendScoresGrid.Reposition();

		// Only the first row hides the spinner and scrolls the view back to the start.
		if(numEntries == 0)
		{
			SetSpinnerState(false);
			friendScoresScrollView.ResetPosition();
		}

		numEntries++;
	}

	public void AddProfilePic(Texture pic, int index)
	{
		textures[index].mainTexture = pic;
	}
}
