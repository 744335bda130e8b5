/*
 * Checks the highscore tables and the level's friend sliders: a global table filled from a score
 * server through HighscoresManager.SubmitHighscore, a friends table filled from Facebook scores,
 * and the player's rank box. Rows and Colours read a grid's child rows in order, as "rank name
 * score sprite" strings and as background colours. OpenScoresWithRivals posts three rivals to both
 * boards, logs the player in from the settings, saves the player's best and opens the highscores
 * tab. Each test runs in a fresh load through Fresh.Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using static Look;

public class LeaderboardTests
{
	/// <summary>
	/// The colour of the player's row and the grey that alternate rows take.
	/// </summary>
	static readonly Color player = new Color(1f, 0.9f, 0.3f), alt = new Color(0.85f, 0.85f, 0.85f);

	/// <summary>A table's rows: rank, name, score, car sprite.</summary>
	static List<string> Rows(string grid)
	{
		List<string> rows = new List<string>();
		// Child transforms come in sibling order, so the list follows the table from the top.
		foreach (Transform row in Session.FindAny(grid).transform)
		{
			// A row reads, for example, "2 PLAYER 40m taxi_small".
			rows.Add(Text(row, "Label_Rank") + " " + Text(row, "Label_Name") + " " + Text(row, "Label_Score") + " " + row.Find("Car_Sprite").GetComponent<UISprite>().spriteName);
		}
		return rows;
	}

	static List<Color> Colours(string grid)
	{
		List<Color> colours = new List<Color>();
		foreach (Transform row in Session.FindAny(grid).transform) colours.Add(row.Find("Sprite_BG").GetComponent<UISprite>().color);
		return colours;
	}

	static string Text(Transform t, string child) { return t.Find(child).GetComponent<UILabel>().text; }

	/// <summary>Three rivals on both boards, the player (best 40 in the taxi) logged in from the settings, the highscores tab opened.</summary>
	static void OpenScoresWithRivals(Session game)
	{
		// Facebook scores of the three rivals; they only show in the friends' table.
		FacebookScore("2002", "Maximilian Alexander Fitzgerald", 90);
		FacebookScore("3003", "bo", 10);
		FacebookScore("4004", "cy", 5);
		// The arguments are id, name, score and a code for the car shown; the expectations read
		// 05, 01, 09 and 10 as sports car, tractor, hot rod and taxi.
		game.Run("send Scripts HighscoresManager.SubmitHighscore 2002 d'Artagnan 90 05");
		game.Run("send Scripts HighscoresManager.SubmitHighscore 3003 bo 10 01");
		game.Run("send Scripts HighscoresManager.SubmitHighscore 4004 cy 5 09");
		game.Run("send Scripts SettingsOpened");
		game.Run("send Scripts FBLoginPressed");
		game.Run("wait 0.1");
		game.Run("send Scripts HighscoresManager.SubmitHighscore 1001 PLAYER 40 10");
		// The saved best and car fill the rank box as "YOU 40m taxi_small".
		PlayerPrefs.SetInt("Highscore", 40);
		PlayerPrefs.SetString("HighscoreCar", "TAXI");
		// The tables are read after the highscores tab is pressed and a short wait.
		game.Run("send Scripts StatsTabPressed");
		game.Run("send Scripts HighscoresTabPressed");
		game.Run("wait 0.1");
	}

	[Fact]
	public void RunEndedWhileLoggedInHeadsBothScoreTables()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("send Scripts SettingsOpened");
			game.Run("send Scripts FBLoginPressed");
			game.Run("load 2");
			game.Run("send Scripts PlayPressed");
			game.Run("send Scripts ReadyPressed");
			game.Run("wait 2");
			// Ending the run saves a best above 0, which becomes the only score on both boards.
			game.Run("send Scripts GameOver");
			game.Run("wait 0.5");
			int best = PlayerPrefs.GetInt("Highscore");
			Assert.True(best > 0);

			game.Run("send Scripts ShowScoresPressed");
			game.Run("wait 0.1");
			Assert.True(Session.FindAny("scoresmenuPanelObj").activeSelf);
			Assert.Equal(new[] { "1 PLAYER " + best + "m standard_small" }, Rows("globalScoresGrid"));
			// A single row, at rank 1 in the player's colour, with the standard car.
			Assert.Equal(new[] { player }, Colours("globalScoresGrid"));
			Assert.Equal("1", Text(Session.FindAny("userScoreBox").transform, "Label_Rank"));
			Assert.Equal(1f, Session.FindAny("userScoreBox").GetComponent<UIWidget>().alpha);
			Assert.Equal(new[] { "1 PLAYER " + best + "m standard_small" }, Rows("friendScoresGrid"));
			Assert.Equal("HIGHSCORE: " + best + "m", Session.FindAny("highscoreLabel").GetComponent<UILabel>().text);
			Assert.False(Session.FindAny("scoresSpinnerObj").activeSelf);

			game.Run("send Scripts ScoresBackPressed");
			Assert.False(Session.FindAny("scoresmenuPanelObj").activeSelf);
			game.Run("wait 0.5");
			game.Run("send Scripts ShowScoresPressed");
			game.Run("wait 0.1");
			// opened again, each table is refilled from the top
			foreach (string grid in new[] { "globalScoresGrid", "friendScoresGrid" })
			{
				// A single row means the old rows were removed rather than added to.
				Assert.Single(Rows(grid));
				Assert.Equal(0f, Session.FindAny(grid + "/ScoreRow").transform.localPosition.y);
			}
		}
	}

	[Fact]
	public void GlobalTableListsTheServerBestFirstWithThePlayersRank()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			OpenScoresWithRivals(game);
			// the name is sent without its apostrophe, and signed as sent
			Assert.Equal(new[] { "1 DARTAGNAN 90m sports_car_small", "2 PLAYER 40m taxi_small", "3 BO 10m tractor_small", "4 CY 5m hot_rod_small" }, Rows("globalScoresGrid"));
			// Odd rows are grey and even rows white, while the player's row takes its own colour
			// in place of white.
			Assert.Equal(new[] { alt, player, alt, Color.white }, Colours("globalScoresGrid"));
			Transform box = Session.FindAny("userScoreBox").transform;
			// The rank box shows the player's server rank, 2, under the name YOU.
			Assert.Equal("2 YOU 40m taxi_small", Text(box, "Label_Rank") + " " + Text(box, "Label_Name") + " " + Text(box, "Label_Score") + " " + box.Find("Car_Sprite").GetComponent<UISprite>().spriteName);
			Assert.False(Session.FindAny("rankSpinnerObj").activeSelf);
		}
	}

	[Fact]
	public void FriendsTableListsTheFacebookScoresInAlternatingColours()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			OpenScoresWithRivals(game);
			// Friends' names are upper-cased and cut to their first two words, and only the
			// player's row knows its car.
			Assert.Equal(new[] { "1 MAXIMILIAN ALEXANDER 90m unknown_small", "2 PLAYER 40m taxi_small", "3 BO 10m unknown_small", "4 CY 5m unknown_small" }, Rows("friendScoresGrid"));
			Assert.Equal(new[] { alt, player, alt, Color.white }, Colours("friendScoresGrid"));
			Assert.False(Session.FindAny("loadingSpinner").activeSelf);
			// The highscore label comes from the saved best of 40.
			Assert.Equal("HIGHSCORE: 40m", Session.FindAny("highscoreLabel").GetComponent<UILabel>().text);
			// graph.facebook.com cannot be reached: every row keeps its placeholder picture
			foreach (Transform row in Session.FindAny("friendScoresGrid").transform)
				Assert.Null(row.Find("Texture_ProfilePic").GetComponent<UITexture>().mainTexture);
		}
	}

	[Fact]
	public void WithoutAHighscoreTheRankBoxShowsADash()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("send Scripts StatsTabPressed");
			game.Run("send Scripts HighscoresTabPressed");
			Transform box = Session.FindAny("userScoreBox").transform;
			// With no best saved, the box shows a dash, 0m and the standard car, but stays
			// visible.
			Assert.Equal("- YOU 0m standard_small", Text(box, "Label_Rank") + " " + Text(box, "Label_Name") + " " + Text(box, "Label_Score") + " " + box.Find("Car_Sprite").GetComponent<UISprite>().spriteName);
			Assert.Equal(1f, box.GetComponent<UIWidget>().alpha);
			// not logged in: the friends' table stays empty and its spinner is hidden
			Assert.Empty(Rows("friendScoresGrid"));
			Assert.False(Session.FindAny("loadingSpinner").activeSelf);
		}
	}

	[Fact]
	public void ScoresAskedForDuringASubmitComeAfterIt()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("send Scripts SettingsOpened");
			game.Run("send Scripts FBLoginPressed");
			game.Run("wait 0.1");
			game.Run("send Scripts StatsTabPressed");
			// The submit comes after login but before the tab is opened; the fetch that follows
			// returns it, so the table shows 30.
			game.Run("send Scripts HighscoresManager.SubmitHighscore 1001 PLAYER 30 00");
			game.Run("send Scripts HighscoresTabPressed");
			game.Run("wait 0.1");
			Assert.Equal(new[] { "1 PLAYER 30m standard_small" }, Rows("globalScoresGrid"));
			Assert.False(Session.FindAny("scoresSpinnerObj").activeSelf);
		}
	}

	[Fact]
	public void ServerErrorIsLoggedAndLeavesTheTableEmpty()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("send Scripts HighscoresManager.SubmitHighscore 2002 bo 10 01");
			PlayerPrefs.SetInt("Highscore", 40);
			// The url is pointed at a local port so that both requests fail.
			Session.FindAny("Scripts").GetComponent<GlobalHighscores>().url = "http://127.0.0.1:1/";
			// Console output is captured and restored in finally, so later output is not lost if a
			// command throws.
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				game.Run("send Scripts StatsTabPressed");
				game.Run("send Scripts HighscoresTabPressed");
				game.Run("wait 0.1");
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Contains("ERROR GETTING SCORES", log.ToString());
			Assert.Contains("ERROR GETTING RANK", log.ToString());
			Assert.Empty(Rows("globalScoresGrid"));
			// After the failures the table stays empty and the rank box is made see-through.
			Assert.Equal(0f, Session.FindAny("userScoreBox").GetComponent<UIWidget>().alpha);
		}
	}

	[Fact]
	public void ProgressBarLoginHidesItsButtonAndFillsTheFriendsSliders()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			FacebookScore("2002", "al", 80);
			FacebookScore("3003", "bo", 20);
			// The player's own score, posted under the player's id and name.
			FacebookScore(LocalUser.Id, LocalUser.Name, 40);
			PlayerPrefs.SetInt("Highscore", 40);
			game.Run("load 2");
			Assert.True(Session.FindAny("fbButtonObj").activeSelf);
			game.Run("send Scripts FBLoginPressed");
			game.Run("wait 0.1");
			Assert.False(Session.FindAny("fbButtonObj").activeSelf);
			List<float> sliders = new List<float>();
			foreach (Transform t in Session.FindAny("slidersParentObj").transform)
			{
				if (t.name == "FriendSlider") sliders.Add(t.GetComponent<UISlider>().value);
			}
			// the player's own score gets no slider; the best friend sets the scale
			Assert.Equal(new[] { 1f, 0.25f }, sliders);
			// The best friend (80) sets the scale: al 80/80 = 1, bo 20/80 = 0.25, and the flag for
			// the best of 40 reads 0.5.
			Assert.Equal(0.5f, Session.FindAny("flagPosSlider").GetComponent<UISlider>().value);
		}
	}
}
