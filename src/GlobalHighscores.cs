/*
 * Sends the player's score to a web highscore service and shows the global table and the player's
 * own rank from its replies. Each request is a coroutine posting a WWWForm with an action field.
 * Replies are plain text, with each user ended by </user> and each field ended by </field>.
 * submittingScore and getScoresAfterSubmit order the two flows: a fetch asked for during a submit
 * is held and started when the submit returns. ResetScoreTable clears old rows and hides the rank
 * box, which ReadRank shows again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class GlobalHighscores : MonoBehaviour
{
	public string url = "http://highscores.example/app/Highscores/Highscores.php";
	private string privateKey = "YOUR_PRIVATE_KEY";

	public UIPanel globalScoresPanel;
	public UIScrollView globalScoresScrollView;
	public UIGrid globalScoresGrid;
	public GameObject friendScorePrefab;

	public Color altBGColour;
	public Color playerBGColour;

	public GameObject scoresSpinnerObj;
	public GameObject rankSpinnerObj;

	public GameObject userScoreBox;

	bool submittingScore;

	bool getScoresAfterSubmit;

	public void ResetScoreTable()
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in globalScoresGrid.transform)
			children.Add(child.gameObject);
		children.ForEach(child => Destroy(child));

		userScoreBox.GetComponent<UIWidget>().alpha = 0;
	}

	public void SetPanelVisible(bool visible)
	{
		globalScoresPanel.alpha = visible ? 1 : 0;
		if (visible)
			globalScoresScrollView.ResetPosition();
	}

	public void SetScoresSpinnerState(bool active)
	{
		scoresSpinnerObj.SetActive(active);
	}

	public void SetRankSpinnerState(bool active)
	{
		rankSpinnerObj.SetActive(active);
	}

	public void SubmitHighscore(string fbID, string userName, int score, string carID)
	{
		StartCoroutine(SendScoreToDB(fbID, userName, score, carID));
	}

	private IEnumerator SendScoreToDB(string fbID, string userName, int score, string carID)
	{
		submittingScore = true;

		// Create a form object for sending high score data to the server
		WWWForm form = new WWWForm();
		form.AddField( "action", "submit_highscore" );
		form.AddField( "facebookID", fbID );

		// Each of these characters is cut out of the name, while spaces are kept; for example
		// "Ace_Driver-1" becomes "AceDriver1".
		char[] separators = new char[] { '\'', '`', '$', '_', '*', '[', ']', '=', '<', '>', '"', '(', ')', ',', '.', ';', ':', '|', '\r', '\n', '\t', '\\', '/', '~', '±', '§', '!', '@', '€', '£', '%', '^', '&', '-', '+', '{', '}' };

		string editedName = string.Join(string.Empty, userName.Split(separators));
		// The hash covers the edited name, which is the one actually sent. The fields are
		// concatenated in this order with the private key appended, and the concatenation turns
		// score into decimal text.
		string hash = Md5.Md5Sum(fbID + editedName + score + carID + privateKey);
		
		form.AddField( "name", editedName );
		form.AddField( "score", score );
		form.AddField( "carID", carID );
		form.AddField( "hash", hash );
		
		// Create a download object
		WWW w = new WWW( url, form );
		// Wait until the download is done
		yield return w;
		
		// Cleared before the error check, so a held fetch starts whether or not the submit
		// succeeded.
		submittingScore = false;

		if(getScoresAfterSubmit)
		{
			getScoresAfterSubmit = false;
			GetGlobalScores();
		}

		if (w.error != null)
			print( "Error submitting: " + w.error );
		else
			print( "Submit result = " + w.text );
	}

	public void GetGlobalScores()
	{
		if (!submittingScore)
		{
			SetScoresSpinnerState(true);
			StartCoroutine(GetScoresFromDB());

			SetRankSpinnerState(true);
			// With no saved highscore, no rank request is sent. A local reply in the same field
			// format fills the box instead, with rank "-" and score "0m".
			if(PlayerPrefs.GetInt("Highscore", 0) > 0)
			{
				StartCoroutine(GetRankFromDB());
			}
			else
			{
				ReadRank("-</field>YOU</field>0</field>00</field>");
			}
		}
		else{
			getScoresAfterSubmit = true;
		}
	}

	private IEnumerator GetScoresFromDB()
	{		
		// Create a form object for sending high score data to the server
		WWWForm form = new WWWForm();
		form.AddField( "action", "get_scores" );

		// Create a download object
		WWW w = new WWW( url, form );
		// Wait until the download is done
		yield return w;
		if (w.error != null)
		{
			Debug.Log("ERROR GETTING SCORES: " + w.error);
		}
		else
		{
			ReadScores(w.text);
		}
    }

	private void ReadScores(string textResult)
	{							
		// RemoveEmptyEntries drops the empty piece after the last </user>, so each element is one
		// user. An empty field inside a user is dropped as well, which shifts the later fields
		// into earlier cases.
		string[] splitStrings = textResult.Split(new string[] { "</user>" }, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < splitStrings.Length; ++i )
		{
			GameObject newScore = NGUITools.AddChild(globalScoresGrid.gameObject, friendScorePrefab);

			UIWidget widget = newScore.GetComponent<UIWidget>();
			widget.leftAnchor.Set(globalScoresScrollView.transform, 0f, 0f);
			widget.rightAnchor.Set(globalScoresScrollView.transform, 1f, 0f);

			// Rank comes from the row's position in the reply, so the server's order decides the
			// ranking.
			newScore.transform.Find("Label_Rank").GetComponent<UILabel>().text = (i+1).ToString();
			string[] valueStrings = splitStrings[i].Split(new string[] { "</field>" }, System.StringSplitOptions.RemoveEmptyEntries);
			for (int j = 0; j < valueStrings.Length; ++j )
			{
				switch(j)
				{
					// FBID
					case 0:
						// Compares with the logged-in user's ID, or with an empty string when
						// there is no token. Rows at even i, that is ranks 1, 3 and 5, get
						// altBGColour.
						if(valueStrings[j] == (AccessToken.CurrentAccessToken?.UserId ?? string.Empty))
						{
							newScore.transform.Find("Sprite_BG").GetComponent<UISprite>().color = playerBGColour;
						}
						else if(i%2 == 0)
						{
							newScore.transform.Find("Sprite_BG").GetComponent<UISprite>().color = altBGColour;
						}
						StartCoroutine(GetProfilePic(newScore.transform.Find("Texture_ProfilePic").GetComponent<UITexture>(), valueStrings[j]));
						break;
					// NAME
					case 1:
						newScore.transform.Find("Label_Name").GetComponent<UILabel>().text = valueStrings[j].ToUpper();
						break;
					// SCORE
					case 2:
						newScore.transform.Find("Label_Score").GetComponent<UILabel>().text = valueStrings[j] + "m";
						break;
					// CAR ID
					case 3:
						newScore.transform.Find("Car_Sprite").GetComponent<UISprite>().spriteName = CarNames.carSpriteNames[CarNames.carDictionary[valueStrings[j]]];
						break;
				}
			}

			// The first row turns the spinner off, so an empty or failed reply leaves it on.
			if(i == 0)
			{
				SetScoresSpinnerState(false);
				globalScoresScrollView.ResetPosition();
			}

			globalScoresGrid.Reposition();
		}
	}

	private IEnumerator GetRankFromDB()
	{
		// Create a form object for sending high score data to the server
		WWWForm form = new WWWForm();
		form.AddField( "action", "get_rank" );
		form.AddField( "facebookID", (AccessToken.CurrentAccessToken?.UserId ?? string.Empty) );

		// Create a download object
		WWW w = new WWW( url, form );
		// Wait until the download is done
		yield return w;
		if (w.error != null)
		{
			Debug.Log("ERROR GETTING RANK: " + w.error);
		}
		else
		{
			ReadRank(w.text);
		}
	}

	private void ReadRank(string rankResult)
	{
		// Empty entries are kept so the four fields stay at fixed positions. The empty piece after
		// the last </field> lands at index 4 and matches no case.
		string[] valueStrings = rankResult.Split(new string[] { "</field>" }, System.StringSplitOptions.None);

		// The box always shows the current user's picture, fetched separately from the reply.
		StartCoroutine(GetProfilePic(userScoreBox.transform.Find("Texture_ProfilePic").GetComponent<UITexture>(), (AccessToken.CurrentAccessToken?.UserId ?? string.Empty)));

		for (int i = 0; i < valueStrings.Length; ++i )
		{
			switch(i)
			{
					// RANK
				case 0:
					userScoreBox.transform.Find("Label_Rank").GetComponent<UILabel>().text = valueStrings[i];
					break;
					// NAME
				case 1:
					// The name field is ignored and the box always reads YOU.
					userScoreBox.transform.Find("Label_Name").GetComponent<UILabel>().text = "YOU";
					break;
					// SCORE
				case 2:
					userScoreBox.transform.Find("Label_Score").GetComponent<UILabel>().text = valueStrings[i] + "m";
					break;
					// CAR ID
				case 3:
					userScoreBox.transform.Find("Car_Sprite").GetComponent<UISprite>().spriteName = CarNames.carSpriteNames[CarNames.carDictionary[valueStrings[i]]];
					break;
			}
		}

		SetRankSpinnerState(false);
		// Undoes the alpha of 0 set by ResetScoreTable.
		userScoreBox.GetComponent<UIWidget>().alpha = 1;
	}

	private IEnumerator GetProfilePic(UITexture texture, string fbID)
	{
		// Asks the Facebook Graph picture endpoint for a 130 by 130 image of the given ID. On
		// error the texture is left as it was.
		WWW www = new WWW("http://graph.facebook.com/" + fbID + "/picture?&width=130&height=130");
		yield return www;
		if (www.error != null)
		{
			Debug.Log("ERROR GETTING PROFILE PIC: " + www.error);
		}
		else
		{
			texture.mainTexture = www.texture;
		}
	}
}
