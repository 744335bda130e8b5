using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook login, the user's name, score posting and the friends' leaderboard.
/// </summary>
public static class FacebookStuff
{
	/// <summary>
	/// True while a score is being posted; the friends' table is not read meanwhile.
	/// </summary>
	public static bool submittingScore;
	public static string usersName;

	static readonly string[] readPermissions = { "public_profile", "user_friends" };

	/// <summary>
	/// Logs in, reads the name and refreshes the settings menu's login buttons.
	/// </summary>
	public static void LoginFromSettings()
	{
		FB.LogInWithReadPermissions(readPermissions, result =>
		{
			LogLoginResult(result);
			if(FB.IsLoggedIn)
			{
				ReadUsersName();
			}
			GameObject.Find("Scripts").GetComponent<SettingsMenu>().CheckLoginState();
		});
	}

	/// <summary>
	/// Logs in from the in-run progress bar, then fills it with the friends' scores.
	/// </summary>
	public static void LoginToPlayAgainstFriends()
	{
		FB.LogInWithReadPermissions(readPermissions, result =>
		{
			LogLoginResult(result);
			if(FB.IsLoggedIn)
			{
				ReadUsersName();
				GameObject scripts = GameObject.Find("Scripts");
				scripts.GetComponent<HighscoreProgressBar>().LoginFinished();
				scripts.GetComponent<HighscoresManager>().GetSliderScores();
			}
		});
	}

	static void LogLoginResult(ILoginResult result)
	{
		if(result.Error != null)
			Debug.Log("FB LOGIN ERROR: " + result.Error);
		else if(result.Cancelled)
			Debug.Log("FB login cancelled");
	}

	public static void ReadUsersName()
	{
		FB.API("/me", HttpMethod.GET, result =>
		{
			if(result.Error != null)
				Debug.Log("ERROR GETTING FB NAME: " + result.Error);
			else
				usersName = result.ResultDictionary["name"].ToString();
		});
	}

	public static void SubmitScore(int score)
	{
		submittingScore = true;
		FB.API("/me/scores", HttpMethod.POST, result =>
		{
			submittingScore = false;
			if(result.Error != null)
				Debug.Log("ERROR POSTING FB SCORE: " + result.Error);
		}, new Dictionary<string, string> { { "score", score.ToString() } });
	}

	/// <summary>
	/// Reads the Facebook scores into the friends' table on "Scripts", one row each: the player's
	/// row shows the car of the saved highscore, the others "UNKNOWN". Then loads their pictures.
	/// </summary>
	public static void GetLeaderboardScores()
	{
		FB.API("/app/scores", HttpMethod.GET, result =>
		{
			FBFriendScores friendScores = GameObject.Find("Scripts").GetComponent<FBFriendScores>();

			if(result.Error != null)
			{
				Debug.Log("ERROR GETTING FB SCORES: " + result.Error);
				friendScores.SetSpinnerState(false);
				return;
			}

			string userID = AccessToken.CurrentAccessToken?.UserId;
			List<object> data = (List<object>)result.ResultDictionary["data"];
			List<string> ids = new List<string>();

			foreach(object entry in data)
			{
				Dictionary<string, object> scoreEntry = (Dictionary<string, object>)entry;
				Dictionary<string, object> user = (Dictionary<string, object>)scoreEntry["user"];
				string id = user["id"].ToString();
				string name = user["name"].ToString();
				if(name.Length > friendScores.maxNameLength)
					name = name.Substring(0, friendScores.maxNameLength);
				bool isPlayer = id == userID;

				friendScores.AddNewEntry(name, scoreEntry["score"].ToString(), isPlayer ? PlayerPrefs.GetString("HighscoreCar", "UNKNOWN") : "UNKNOWN", isPlayer);
				ids.Add(id);
			}

			if(data.Count == 0)
				friendScores.SetSpinnerState(false);

			friendScores.StartCoroutine(GetProfilePics(friendScores, ids));
		});
	}

	/// <summary>
	/// Failures only log, leaving the placeholder texture.
	/// </summary>
	static IEnumerator GetProfilePics(FBFriendScores friendScores, List<string> ids)
	{
		for(int i = 0; i < ids.Count; i++)
		{
			WWW www = new WWW("http://graph.facebook.com/" + ids[i] + "/picture?&width=130&height=130");
			yield return www;
			if(www.error != null)
				Debug.Log("ERROR GETTING PROFILE PIC: " + www.error);
			else
				friendScores.AddProfilePic(www.texture, i);
		}
	}
}
