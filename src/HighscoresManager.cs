using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Joins the server leaderboard (GlobalHighscores) and the Facebook friends' leaderboard
/// (FBFriendScores), both on this object.
/// </summary>
public class HighscoresManager : MonoBehaviour
{
	/// <summary>
	/// Sends the run to the server and posts the player's best to Facebook.
	/// </summary>
	public void SubmitHighscore(string fbID, string userName, int score, string carID)
	{
		GetComponent<GlobalHighscores>().SubmitHighscore(fbID, userName, score, carID);
		int best = PlayerPrefs.GetInt("Highscore", 0);
		FacebookStuff.SubmitScore(score > best ? score : best);
	}

	public void ScoresScreenOpened()
	{
		RefreshScores();
	}

	public void ResetScoresScreen()
	{
		RefreshScores();
	}

	/// <summary>
	/// Clears and refills both tables: friends when logged in, global always.
	/// </summary>
	void RefreshScores()
	{
		FBFriendScores friendScores = GetComponent<FBFriendScores>();
		GlobalHighscores globalScores = GetComponent<GlobalHighscores>();

		friendScores.ResetScoreTable();
		globalScores.ResetScoreTable();

		if(InternetStateManager.HaveInternetConnection() && FB.IsLoggedIn)
		{
			friendScores.GetFriendHighscores();
		}
		else
		{
			friendScores.SetSpinnerState(false);
		}

		globalScores.GetGlobalScores();
		friendScores.RefreshHighscoreLabel();
	}

	/// <summary>
	/// Gives the friends' Facebook scores, highest first, to the in-run progress bar.
	/// </summary>
	public void GetSliderScores()
	{
		FB.API("/app/scores", HttpMethod.GET, result =>
		{
			if(result.Error != null)
			{
				Debug.Log("ERROR GETTING SLIDER SCORES: " + result.Error);
				return;
			}

			string userID = AccessToken.CurrentAccessToken?.UserId;
			List<Dictionary<string, object>> friends = new List<Dictionary<string, object>>();
			foreach(object entry in (List<object>)result.ResultDictionary["data"])
			{
				Dictionary<string, object> scoreEntry = (Dictionary<string, object>)entry;
				if(((Dictionary<string, object>)scoreEntry["user"])["id"].ToString() != userID)
				{
					friends.Add(scoreEntry);
				}
			}

			HighscoreProgressBar progressBar = GetComponent<HighscoreProgressBar>();
			progressBar.SetNumEntries(friends.Count);
			foreach(Dictionary<string, object> scoreEntry in friends)
			{
				progressBar.AddNewEntry(System.Convert.ToInt32(scoreEntry["score"]), ((Dictionary<string, object>)scoreEntry["user"])["id"].ToString());
			}
		});
	}
}
