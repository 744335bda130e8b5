using System.Collections.Generic;
using Example;
using Facebook.Unity;
using UnityEngine;

/// <summary>Reads what the example's scenes show, and lets another player post a Facebook score.</summary>
public static class Look
{
	public static T Get<T>(string name) where T : Component { return Session.FindAny(name).GetComponent<T>(); }

	public static string Text(string name) { return Get<UILabel>(name).text; }

	/// <summary>The hits that reached the analytics stand-in on "GAv3".</summary>
	public static List<string> Hits() { return Get<GoogleAnalyticsV3>("GAv3").hits; }

	/// <summary>Another player posts a Facebook score from their own login; the player's login is kept.</summary>
	public static void FacebookScore(string id, string name, int score)
	{
		string playerId = LocalUser.Id, playerName = LocalUser.Name;
		LocalUser.Id = id;
		LocalUser.Name = name;
		FB.LogInWithReadPermissions(null, null);
		FB.API("/me/scores", HttpMethod.POST, null, new Dictionary<string, string> { { "score", score.ToString() } });
		FB.LogOut();
		LocalUser.Id = playerId;
		LocalUser.Name = playerName;
	}
}
