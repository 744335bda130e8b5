/*
 * Drives one game scene through a Session's text commands (load a scene, send a message to a named
 * object, wait some seconds, read a pref, set a tilt) and checks the bonus level by reading
 * components, static game fields and PlayerPrefs. Each fact opens its own Session in a using
 * block, and most of them reach the bonus level through EnterBonus. Fly then lets game time pass
 * in 0.1 s steps while tapping, so the bird stays aloft unless a test wants it to fall.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Look;

public class BonusLevelTests
{
	/// <summary>A normal run with three tokens ends; restart on the game over screen opens the bonus level.</summary>
	static void EnterBonus(Session game)
	{
		// The tokens are stored before "load 2" so that the scene start already sees three saved
		// tokens; the last test shows that saved tokens are read when the scene starts.
		PlayerPrefs.SetInt("BonusTokens", 3);
		game.Run("load 2");
		game.Run("send Scripts PlayPressed");
		game.Run("send Scripts ReadyPressed");
		game.Run("send Scripts GameOver");
		game.Run("wait 1.5");
		game.Run("send Scripts RestartPressed");
		game.Run("wait 0.1");
	}

	static GameObject[] Coins()
	{
		// Inactive coins are dropped, and so are destroyed ones, because the stub's
		// activeInHierarchy is false for a destroyed object; only transforms that EngineHost.Roots
		// yields are scanned.
		return EngineHost.Roots().Select(t => t.gameObject).Where(g => g.tag == "coin" && g.activeInHierarchy).ToArray();
	}

	/// <summary>
	/// The bird is looked up again on every access, so no reference is kept from before a restart
	/// or a scene load.
	/// </summary>
	static GameObject Bird { get { return Session.FindAny("Bird_Bonus"); } }


	/// <summary>Taps whenever the bird sinks below the height, for the given seconds, until the condition holds.</summary>
	static void Fly(Session game, float seconds, float height = 6f, System.Func<bool> until = null)
	{
		// The until check runs before each step, so no time passes if it already holds. As an
		// example, Fly(game, 0.1f, 3f) makes a single step: one possible tap, then 0.1 s of
		// waiting.
		for (float t = 0; t < seconds && (until == null || !until()); t += 0.1f)
		{
			// With a height of -10, as in the water test, the bird is never tapped and falls.
			if (Bird.activeSelf && Bird.transform.position.y < height) game.Run("send Bird_Bonus ScreenTapped");
			game.Run("wait 0.1");
		}
	}

	[Fact]
	public void RestartWithThreeTokensOpensTheBonusLevel()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			EnterBonus(game);
			Assert.True(BonusLevel.playingBonusLevel);
			Assert.True(Bird.activeSelf);
			Assert.False(Session.FindAny("Car_Plane").activeSelf);
			Assert.Same(Bird.transform, Get<FollowCamera>("Main Camera").target);
			foreach (string off in new[] { "TokenSpawner", "SeagullSpawner", "EnemySpawner", "LandSpawner", "StartLand", "powerupsPanelObj", "bonusTokenIconsObj", "boostBarObj", "carScreenPressObj", "carHeightThumbObj" })
			{
				Assert.False(Session.FindAny(off).activeInHierarchy, off);
			}
			foreach (string on in new[] { "bonusHelpScreenObj", "birdScreenPressObj", "birdHeightThumbObj" })
			{
				Assert.True(Session.FindAny(on).activeInHierarchy, on);
			}
			UISprite coinSprite = Get<UISprite>("coinSprite");
			Assert.Equal(50, coinSprite.leftAnchor.absolute);
			Assert.Equal(-50, coinSprite.topAnchor.absolute);
			Assert.Equal("FastMusic", Get<AudioSource>("musicObj").clip.name);
			// 5f / 15f is 0.333…, and precision 2 rounds both values to 0.33 before they are
			// compared.
			Assert.Equal(5f / 15f, Get<UISlider>("heightSlider").value, 2);

			// the screen is filled with coins at once; after Ready they come every 0.04 s (in 1/60 s frames), above 0.4
			Assert.Equal(50, Coins().Length);
			game.Run("send Scripts ReadyPressed");
			game.Run("wait 1");
			// Coins that were collected are added back, and the 50 that were there at the start
			// are taken off. Nominally 1 s / 0.04 s gives 25 spawns. If each spawn waits for whole
			// 1/60 s frames, the gap becomes 3 frames (0.05 s), which gives 20, so the range
			// covers both.
			int spawned = Coins().Length + CoinManager.coinsLastPlay - 50;
			Assert.InRange(spawned, 19, 25);
			Assert.All(Coins(), c => Assert.True(c.transform.position.y >= 0.4f));
			Assert.Equal(0f, Get<UIPanel>("bonusHelpScreenObj").alpha);
		}
	}

	[Fact]
	public void ReadySpendsTheTokensAndTheBirdFlapsUnderTheCeiling()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			EnterBonus(game);
			Rigidbody body = Bird.GetComponent<Rigidbody>();
			// Gravity stays off until Ready, which turns it on and launches the bird upward.
			Assert.False(body.useGravity);
			game.Run("send Scripts ReadyPressed");
			// The tokens are spent on Ready, not when the bonus level is entered.
			Assert.Equal("BonusTokens = 0", game.Run("pref BonusTokens"));
			Assert.True(body.useGravity);
			Assert.True(body.velocity.y > 4f);

			game.Run("wait 0.5");
			float before = body.velocity.y;
			game.Run("send Bird_Bonus ScreenTapped");
			// The expected value is the tap's +5 plus one physics step of gravity at dt 1/60, so
			// the send also advances one frame. As an example, with gravity at -8 this gives
			// before + 4.87.
			Assert.Equal(before + 5f + Physics.gravity.y / 60f, body.velocity.y, 2);
			// Only one tap has been sent so far, so one of the two plays comes before it.
			Assert.Equal(2, Get<AudioSource>("FlapAudio").playCount);

			// taps keep lifting it; the ceiling knocks it down and it never passes 14
			List<float> velocities = new List<float>();
			float highest = 0;
			for (int i = 0; i < 240; i++)
			{
				// Each sixth step taps and each other step waits about one 1/60 s frame, so 240
				// steps give roughly four seconds of game time.
				game.Run(i % 6 == 0 ? "send Bird_Bonus ScreenTapped" : "wait 0.0167");
				velocities.Add(body.velocity.y);
				highest = Mathf.Max(highest, Bird.transform.position.y);
			}
			// The peak must reach above 13.9 but never pass 14, so the ceiling stops the bird
			// right at that height.
			Assert.True(highest > 13.9f && highest <= 14f, "highest " + highest);
			// The match is exact, so the knock must leave the vertical velocity at exactly -0.8
			// when a step ends.
			Assert.Contains(-0.8f, velocities);
		}
	}

	[Fact]
	public void TiltSetsTheBirdsRotationGravityAndTheLevelSpeed()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			EnterBonus(game);
			game.Run("send Scripts ReadyPressed");
			// tilt, rotation z, gravity, speed: fully one way (strongest gravity), below the 0.75 cap
			// (gravity eases toward -4), past the cap (gravity folds back)
			float[][] cases = { new[] { 0.5f, 90f, -8f, 5f }, new[] { -0.125f, 337.5f, -5.5f, 5.75f }, new[] { -0.5f, 270f, -6f, 5f } };
			foreach (float[] c in cases)
			{
				// The invariant culture writes "-0.125" with a dot, whatever the machine's locale.
				game.Run("tilt " + c[0].ToString(System.Globalization.CultureInfo.InvariantCulture));
				// The 1.5 s of flight gives the eased gravity and the speed time to settle before
				// they are read.
				Fly(game, 1.5f);
				Assert.Equal(c[1], Bird.transform.eulerAngles.z, 0);
				Assert.Equal(180f, Bird.transform.eulerAngles.y, 1);
				Assert.Equal(c[2], Physics.gravity.y, 1);
				Assert.Equal(c[3], LevelManager.moveSpeed, 1);
			}
		}
	}

	[Fact]
	public void CoinsTheBirdTouchesAreCountedAndRemoved()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			PlayerPrefs.SetInt("Coins", 100);
			// A fixed seed makes the coin layout, and so the count, the same on every run.
			Random.InitState(3);
			EnterBonus(game);
			game.Run("send Scripts ReadyPressed");
			int gone = 0;
			for (int i = 0; i < 20; i++)
			{
				GameObject[] before = Coins();
				Fly(game, 0.1f, 3f);
				// A destroyed coin compares equal to null through the stub's == operator, yet its
				// transform can still be read. The x test therefore counts only coins that
				// vanished to the right of x = -19.
				gone += before.Count(c => c == null && c.transform.position.x > -19f);
			}
			Assert.True(CoinManager.coinsLastPlay > 0);
			Assert.Equal(gone, CoinManager.coinsLastPlay);
			// As an example, 7 coins touched give 107 saved, and the label reads "107".
			Assert.Equal(100 + gone, PlayerPrefs.GetInt("Coins"));
			Assert.Equal((100 + gone).ToString(), Get<UILabel>("coinsLabel").text);
		}
	}

	[Fact]
	public void TimerTicksFromTenThenTheKillingCarEndsTheBonusAndContinueGoesBack()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			EnterBonus(game);
			UILabel timer = Get<UILabel>("Label_Timer");
			AudioSource tick = Get<AudioSource>("countdownTickAudio");
			game.Run("send Scripts ReadyPressed");
			Assert.Equal("30", timer.text);
			// The 40 s cap only bounds the loop; the timer starts at 30 and no tick sounds while
			// it counts down to 11.
			Fly(game, 40f, until: () => timer.text == "11");
			Assert.Equal(0, tick.playCount);
			Fly(game, 1.5f, until: () => timer.text == "10");
			Assert.Equal("10", timer.text);
			Assert.Equal(1, tick.playCount);
			Assert.True(timer.GetComponent<TweenScale>().enabled);
			Fly(game, 40f, until: () => timer.text == "TIME!");
			// One tick plays for each second from 10 down to 1, which makes 10; the horn plays
			// once at TIME!.
			Assert.Equal(10, tick.playCount);
			Assert.Equal(1, Get<AudioSource>("countdownHornAudio").playCount);
			Assert.True(Bird.GetComponent<BonusBirdControl>().IsAlive());

			// the car crosses from the right and hits the bird at its x
			Fly(game, 3f, until: () => !GameManager.playing);
			Transform car = Session.FindAny("KillingCar").transform;
			// The check runs once playing stops, and the car must be near the bird's x at that
			// moment.
			Assert.InRange(car.position.x, -3.5f, -2f);
			Assert.False(Bird.GetComponent<BonusBirdControl>().IsAlive());
			Assert.False(Bird.transform.Find("CarJump_bird_001_FBX").GetComponent<Renderer>().enabled);
			Assert.Equal(0f, LevelManager.moveSpeed);
			game.Run("wait 2.5");
			Assert.False(car.gameObject.activeSelf);

			// the bonus game over: coins earned and the total, saved with the play count
			int coins = CoinManager.coinsLastPlay;
			Assert.True(coins > 0);
			Assert.Equal(1f, Get<UIPanel>("gameOverPanel").alpha);
			Assert.Equal(coins.ToString(), Get<UILabel>("endDistanceLabel").text);
			Assert.Equal("COINS: +" + coins, Get<UILabel>("coinsCollected").text);
			// No Coins value is set in this test, so the total equals what this play earned.
			Assert.Equal("TOTAL COINS: " + coins, Get<UILabel>("prevHighscoreLabel").text);
			Assert.Equal("CONTINUE", Get<UILabel>("restartButtonLabel").text);
			Assert.Equal(coins, PlayerPrefs.GetInt("Coins"));
			Assert.Equal(coins, PlayerPrefs.GetInt("CoinsCollected"));
			Assert.Equal("BonusLevelPlays = 1", game.Run("pref BonusLevelPlays"));
			Assert.Equal(1, PlayerPrefs.GetInt("NumberOfPlays"));

			// Continue leaves the bonus level and brings back the car.
			game.Run("send Scripts RestartPressed");
			game.Run("wait 0.1");
			Assert.False(BonusLevel.playingBonusLevel);
			Assert.True(Session.FindAny("Car_Plane").activeSelf);
			Assert.False(Bird.activeSelf);
		}
	}

	[Fact]
	public void FallingIntoTheWaterEndsTheBonusAndTheFifthPlayUnlocksItsAchievement()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// Four earlier plays are stored, so this play is the fifth.
			PlayerPrefs.SetInt("BonusLevelPlays", 4);
			EnterBonus(game);
			game.Run("send Scripts ReadyPressed");
			Fly(game, 5f, -10f, () => !Bird.activeSelf);
			Assert.False(Bird.activeSelf);
			Assert.False(GameManager.playing);
			Assert.False(Session.FindAny("BirdShadow").activeSelf);
			Assert.Equal(1, Get<AudioSource>("splashAudio").playCount);
			// Single also checks that exactly one Splash object exists.
			GameObject splash = EngineHost.Roots().Single(t => t.name == "Splash").gameObject;
			Assert.Equal(-0.4f, splash.transform.position.y);
			Assert.Equal(-8f, Physics.gravity.y);

			Assert.Equal(5, PlayerPrefs.GetInt("BonusLevelPlays"));
			// The achievement is stored as its own pref, set to 1.
			Assert.Equal(1, PlayerPrefs.GetInt("5BonusLevelPlays"));
			Assert.True(Session.FindAny("whiteOverlayObj").activeSelf);
			game.Run("wait 1.5");
			Assert.Equal("CONTINUE", Get<UILabel>("restartButtonLabel").text);
		}
	}

	[Fact]
	public void TokensFillTheSlotsTheThirdStopsTheSpawnerAndTheyAreSavedAndShownOnStart()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			game.Run("send Scripts PlayPressed");
			game.Run("send Scripts ReadyPressed");
			game.Run("send Scripts TokenCollected");
			Assert.Equal(1f, Get<UISprite>("Token_Filled_0").alpha);
			Assert.False(Session.FindAny("Token_Empty_0").activeSelf);
			Assert.True(Get<TweenScale>("Token_Filled_0").enabled);
			Assert.Equal(0f, Get<UISprite>("Token_Filled_1").alpha);
			// A collected token is not saved while the run goes on.
			Assert.Equal("BonusTokens = (not set)", game.Run("pref BonusTokens"));

			// the third: no more tokens come, however long the run
			game.Run("send Scripts TokenCollected");
			game.Run("send Scripts TokenCollected");
			// Four tokens are sent against three slots; the extra one changes nothing that is
			// checked.
			game.Run("send Scripts TokenCollected");
			Assert.Equal(1f, Get<UISprite>("Token_Filled_2").alpha);
			// 45 seconds are checked one second at a time, and no Token object may appear at any
			// of them.
			for (int i = 0; i < 45; i++)
			{
				game.Run("wait 1");
				Assert.DoesNotContain(EngineHost.Roots(), t => t.name == "Token");
			}

			// the run's tokens are saved when it ends, and the restart button offers the bonus
			game.Run("send Scripts GameOver");
			Assert.Equal("BonusTokens = 3", game.Run("pref BonusTokens"));
			Assert.Equal("BONUS", Get<UILabel>("restartButtonLabel").text);

			// a won token is saved at once; saved tokens show when the scene starts
			PlayerPrefs.SetInt("BonusTokens", 1);
			game.Run("load 2");
			Assert.Equal(1f, Get<UISprite>("Token_Filled_0").alpha);
			Assert.False(Session.FindAny("Token_Empty_0").activeSelf);
			Assert.True(Session.FindAny("Token_Empty_1").activeSelf);
			// A won token is saved at once, so the count goes from 1 to 2.
			game.Run("send Scripts TokenWon");
			Assert.Equal("BonusTokens = 2", game.Run("pref BonusTokens"));
			Assert.Equal(1f, Get<UISprite>("Token_Filled_1").alpha);
			Assert.False(Session.FindAny("Token_Empty_1").activeSelf);
		}
	}
}
