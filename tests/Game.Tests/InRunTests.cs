/*
 * Drives the loaded level through a Session with text commands ("load", "send", "wait") and checks
 * what the in-run scripts show: the distance, friend and height sliders, the highscore ribbon,
 * spawned fireworks, seagulls, balloons and land, the buoy, camera framing, shield hits and
 * skidmarks. Each test hands itself to Fresh.Run first, so its body runs once in a fresh load of
 * the game with clean static state and saved settings, and it fails if the scripts logged errors.
 * Settings and Facebook scores are written before "load 2" so the level reads them when it starts.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using static Look;

public class InRunTests
{
	/// <summary>
	/// Reads the value of the UISlider found by name or path, through Look.Get.
	/// </summary>
	static float Value(string name) { return Get<UISlider>(name).value; }

	/// <summary>
	/// Counts how often the AudioSource under "Sounds/" has been played, from the playCount it
	/// keeps.
	/// </summary>
	static int Plays(string sound) { return Get<AudioSource>("Sounds/" + sound).playCount; }

	/// <summary>
	/// Looks only at scene roots with an exact name match, so a child object with the same name is
	/// never counted.
	/// </summary>
	static List<GameObject> Spawned(string name) { return EngineHost.Roots().Where(t => t.name == name).Select(t => t.gameObject).ToList(); }

	/// <summary>
	/// Sends the two menu presses in the order a player makes them to begin a run.
	/// </summary>
	static void StartRun(Session game)
	{
		game.Run("send Scripts PlayPressed");
		game.Run("send Scripts ReadyPressed");
	}

	[Fact]
	public void ProgressBarFollowsTheRunPassesAFriendAndThenTheBest()
	{
		// The outer call reruns this method in a fresh load and then returns; inside that load Run
		// returns false and the body goes on.
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// With a friend at 50 and a best of 100, the bar's scale is the best: once logged in,
			// the friend slider sits at 50 / 100 = 0.5 and the flag at 1.
			FacebookScore("2", "FRIEND", 50);
			PlayerPrefs.SetInt("Highscore", 100);
			game.Run("load 2");
			Assert.True(Session.FindAny("fbButtonObj").activeSelf);
			game.Run("send Scripts FBLoginPressed");
			game.Run("wait 0.1");
			Assert.False(Session.FindAny("fbButtonObj").activeSelf);
			Transform friend = Session.FindAny("slidersParentObj/FriendSlider").transform;
			UITexture picture = friend.Find("Sprite_bar_progress_friend/friend_thumb_parent/Texture_ProfilePic").GetComponent<UITexture>();
			Assert.Equal(0.5f, friend.GetComponent<UISlider>().value, 3);
			Assert.Equal(1f, Value("flagPosSlider"));

			StartRun(game);
			game.Run("wait 3");
			// While the car is short of the best, its slider is the distance over the best, e.g.
			// 30 m gives 0.3.
			Assert.Equal(LevelManager.distTravelled / 100f, Value("carPosSlider"), 3);
			Assert.Equal(1f, picture.alpha);
			Assert.Equal(0, Plays("carHornAudio"));

			game.Run("wait 3.3");   // past the friend's 50 m
			// After passing the friend's score, the friend's picture fades to half, the car sprite
			// grows and the horn plays once.
			Assert.Equal(0.5f, picture.alpha);
			Assert.True(Session.FindAny("carSprite").transform.localScale.x > 1f);
			Assert.Equal(1, Plays("carHornAudio"));

			game.Run("wait 7");     // past the best: the bar now spans the distance
			// Past the best, the car stays at 1 and everything else is divided by the distance: at
			// 125 m the flag reads 0.8 and the friend 0.4, and the horn is not played again.
			float dist = LevelManager.distTravelled;
			Assert.Equal(1f, Value("carPosSlider"));
			Assert.Equal(100f / dist, Value("flagPosSlider"), 3);
			Assert.Equal(50f / dist, friend.GetComponent<UISlider>().value, 3);
			Assert.Equal(1, Plays("carHornAudio"));
		}
	}

	[Fact]
	public void ProgressBarSpansAFriendAboveTheBestWhenLoggedInBeforeTheRun()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// The friend's 150 is above the best of 100, so 150 sets the scale: the flag reads 100
			// / 150 ≈ 0.667, the friend 1, and the car distance / 150.
			FacebookScore("2", "FRIEND", 150);
			FacebookScore("1001", "PLAYER", 100);   // the player's own score is left out
			PlayerPrefs.SetInt("Highscore", 100);
			game.Run("send Scripts FBLoginPressed");   // from the main menu's settings
			game.Run("load 2");
			game.Run("wait 0.1");
			Assert.False(Session.FindAny("fbButtonObj").activeSelf);
			// Only one friend slider is built from the two posted scores.
			Assert.Single(Session.FindAny("slidersParentObj").transform.Cast<Transform>(), t => t.name == "FriendSlider");
			Assert.Equal(100f / 150f, Value("flagPosSlider"), 3);
			Assert.Equal(1f, Value("slidersParentObj/FriendSlider"));
			StartRun(game);
			game.Run("wait 2");
			Assert.Equal(LevelManager.distTravelled / 150f, Value("carPosSlider"), 3);

			// With friends' progress switched off, a reload builds no friend slider and the flag
			// goes back to 1.
			PlayerPrefs.SetInt("ShowFriendsProgress", 0);
			game.Run("load 2");
			game.Run("wait 0.1");
			Assert.Null(Session.FindAny("slidersParentObj/FriendSlider"));
			Assert.Equal(1f, Value("flagPosSlider"));

			PlayerPrefs.SetInt("ShowFriendsProgress", 1);
			// While offline, the reloaded level shows its login button again and builds no friend
			// slider.
			Application.internetReachability = NetworkReachability.NotReachable;
			game.Run("load 2");
			game.Run("wait 0.1");
			Assert.True(Session.FindAny("fbButtonObj").activeSelf);
			Assert.Null(Session.FindAny("slidersParentObj/FriendSlider"));
		}
	}

	[Fact]
	public void ProgressBarHidesWithoutABestWhenSwitchedOffAndInTheBonusLevel()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// With no saved best, both the car and flag sliders start hidden.
			game.Run("load 2");
			Assert.False(Session.FindAny("carPosSlider").activeSelf);
			Assert.False(Session.FindAny("flagPosSlider").activeSelf);

			PlayerPrefs.SetInt("Highscore", 100);
			// With a best saved but the bar switched off, the sliders' parent is see-through and
			// the car slider is not moved during the run.
			PlayerPrefs.SetInt("ShowProgressBar", 0);
			game.Run("load 2");
			Assert.Equal(0f, Get<UIWidget>("slidersParentObj").alpha);
			StartRun(game);
			game.Run("wait 1");
			Assert.Equal(0f, Value("carPosSlider"));

			PlayerPrefs.SetInt("ShowProgressBar", 1);
			// The bonus level keeps the bar see-through even with the setting back on; Fresh gives
			// this static flag a clean start.
			BonusLevel.doBonusLevel = true;
			game.Run("load 2");
			Assert.Equal(0f, Get<UIWidget>("slidersParentObj").alpha);
		}
	}

	[Fact]
	public void RibbonCrossesTheCarAtTheBestAndHidesOffScreen()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			PlayerPrefs.SetInt("Highscore", 100);
			game.Run("load 2");
			// The car is placed at a fixed spot so that the ribbon's position and the moment it
			// crosses the car can be predicted.
			Session.FindAny("Car_Plane").transform.position = new Vector3(-1.5f, 1.33f, 0);
			StartRun(game);
			game.Run("wait 10.8");   // 86 m: not yet within 12 m of the best
			Assert.Empty(Spawned("HighscoreRibbon"));
			// A little further on, the car is within 12 m of the best (88 m), so one ribbon spawns
			// ahead of it, between x 8 and 10, with its animation not yet playing.
			game.Run("wait 0.3");
			Transform ribbon = Spawned("HighscoreRibbon").Single().transform;
			Assert.InRange(ribbon.position.x, 8f, 10f);
			Animation anim = ribbon.Find("Anim").GetComponent<Animation>();
			Assert.False(anim.isPlaying);

			game.Run("wait 1.4");    // reaches the car
			// On reaching the car, the ribbon plays at 4× speed at y 1.2, its sound plays once and
			// the distance label's scale tween is switched on.
			Assert.True(anim.isPlaying);
			Assert.Equal(4f, anim["Base Stack"].speed);
			Assert.Equal(1.2f, ribbon.position.y, 3);
			Assert.Equal(1, Plays("highscoreRibbonAudio"));
			Assert.True(Get<TweenScale>("Label_Distance").enabled);
			Assert.True(ribbon.gameObject.activeSelf);

			game.Run("wait 1.2");    // past -10
			// The ribbon is deactivated rather than destroyed, since the held reference still
			// reads activeSelf, and its sound is not replayed.
			Assert.False(ribbon.gameObject.activeSelf);
			Assert.Equal(1, Plays("highscoreRibbonAudio"));
		}
	}

	[Fact]
	public void RefreshingTheBarBringsTheRibbonForABestSetDuringTheRun()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			StartRun(game);
			game.Run("wait 2");
			// A best saved during the run only takes effect once RefreshProgressBar is sent; the
			// bar then shows and one ribbon is spawned.
			PlayerPrefs.SetInt("Highscore", 20);
			game.Run("send Scripts RefreshProgressBar");
			Assert.True(Session.FindAny("carPosSlider").activeSelf);
			Assert.Single(Spawned("HighscoreRibbon"));
		}
	}

	[Fact]
	public void HeightBarShowsTheAltitudeUnlessSwitchedOff()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			// Moving the car sets the altitude that the height slider reads after the next frames.
			Session.FindAny("Car_Plane").transform.position = new Vector3(-1.5f, 4.504f, 0);
			game.Run("wait 0.1");
			Assert.Equal(0.3f, Value("heightSlider"), 4);

			PlayerPrefs.SetInt("ShowHeightBar", 0);
			game.Run("load 2");
			Session.FindAny("Car_Plane").transform.position = new Vector3(-1.5f, 4.5f, 0);
			game.Run("wait 0.1");
			// With the height bar switched off, the slider is hidden and stays at 0 even with the
			// car up high.
			Assert.False(Session.FindAny("heightSlider").activeSelf);
			Assert.Equal(0f, Value("heightSlider"));
		}
	}

	[Fact]
	public void FireworksKeepLaunchingAndExplodeAfterTheirLifetime()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			Session.FindAny("fireworkParticles").SetActive(true);   // as the achievement popup shows it
			// After 0.9 s a trail is up but has not exploded yet.
			game.Run("wait 0.9");
			GameObject first = Spawned("FireworkTrail").First();
			Assert.Empty(Spawned("FireworkExplosion"));
			game.Run("wait 0.2");
			// 0.2 s later the first trail is destroyed, which Unity's object-to-bool conversion
			// reads as false, and exactly one explosion appears above y −1.
			Assert.False(first);
			GameObject boom = Spawned("FireworkExplosion").Single();
			Assert.True(boom.transform.position.y > -5f + 4f);
			game.Run("wait 3");
			// Launches keep coming: at least five explosions after three more seconds.
			Assert.True(Spawned("FireworkExplosion").Count >= 5);
		}
	}

	[Fact]
	public void SeagullsFlapAtTheirOwnSpeed()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// Seeding UnityEngine.Random makes the spawned seagulls the same on each run.
			Random.InitState(1);
			game.Run("load 2");
			StartRun(game);
			game.Run("wait 3");
			// Keeps only roots that carry a Bird, so other objects named "Seagull" are skipped.
			List<GameObject> gulls = Spawned("Seagull").Where(g => g.GetComponent<Bird>() != null).ToList();
			Assert.NotEmpty(gulls);
			game.Run("wait 0.6");
			foreach (GameObject gull in gulls)
			{
				float speed = gull.GetComponent<MovingObject>().GetMoveSpeed();
				Assert.InRange(speed, 1f, 3f);
				// Each gull's flap animation runs at its own move speed, which lies between 1 and
				// 3.
				Assert.Equal(speed, gull.transform.Find("Seagull_Model").GetComponent<Animation>()["Base Stack"].speed);
			}
		}
	}

	[Fact]
	public void BuoyFloatsOnTheWaterTheRayFinds()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			Transform buoy = Session.FindAny("Buoy").transform;
			Assert.Equal(-0.25f, buoy.position.y, 3);   // halfway to the water's top (-0.5) in one frame
			game.Run("wait 0.5");
			Assert.Equal(-0.5f, buoy.position.y, 3);
			Assert.Equal(-7f, buoy.position.x);
			Session.FindAny("Water").layer = 0;          // off the buoy's layer: nothing below
			buoy.position = new Vector3(-7f, 2f, 0);
			game.Run("wait 0.1");
			// With nothing below on its layer, the buoy stays where it was put.
			Assert.Equal(2f, buoy.position.y);
		}
	}

	[Fact]
	public void CameraMovesBackAndWidensItsOffsetsOnA4By3Screen()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			// A 4:3 screen is set before loading so the camera setup reads it.
			Screen.width = 1024;
			Screen.height = 768;
			game.Run("load 2");
			game.Run("wait 3");
			Transform cam = Session.FindAny("Main Camera").transform, car = Session.FindAny("Car_Plane").transform;
			// zoom = 1 − (1.3333 − 1.33) / 0.45 ≈ 0.9926, so the camera should sit at z ≈ −(5 +
			// 2.48) = −7.48.
			float zoom = 1f - (4f / 3f - 1.33f) / 0.45f;
			Assert.Equal(-(5f + 2.5f * zoom), cam.position.z, 3);
			// The height seen at z 0 through a 30° vertical field: 2 · 7.48 · tan 15° ≈ 4.01; the
			// width is that times 4/3.
			float viewHeight = 2f * -cam.position.z * System.MathF.Tan(15f * Mathf.Deg2Rad);
			// The car's place in the view, as a fraction from the left and from the bottom, should
			// be 0.2 + 0.1 · zoom ≈ 0.299 across and 0.1 + 0.07 · zoom ≈ 0.169 up.
			Assert.Equal(0.2f + 0.1f * zoom, 0.5f + (car.position.x - cam.position.x) / (viewHeight * 4f / 3f), 3);
			Assert.Equal(0.1f + 0.07f * zoom, 0.5f + (car.position.y - cam.position.y) / viewHeight, 3);
		}
	}

	[Fact]
	public void BalloonsWearTheColourOfTheirDeathParticles()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			Random.InitState(7);
			game.Run("load 2");
			StartRun(game);
			int seen = 0;
			// Twenty-four half-second samples, 12 s in all, catch balloons as they spawn and
			// leave.
			for (int i = 0; i < 24; i++)
			{
				game.Run("wait 0.5");
				foreach (GameObject balloon in Spawned("Balloon"))
				{
					string texture = balloon.GetComponent<Renderer>().material.mainTexture.name;
					// Each balloon's death particles are named after its texture with the prefix
					// swapped, e.g. "Balloon_A" pairs with "BalloonDeath_A".
					Assert.Equal(texture.Replace("Balloon_", "BalloonDeath_"), balloon.GetComponent<Enemy>().DeathParticles.name);
					seen++;
				}
			}
			// Makes sure the loop saw at least one balloon, so the check above was not skipped.
			Assert.True(seen > 0);
		}
	}

	[Fact]
	public void ShieldHitFollowsTheCarAndCountsOnlyWhilePlaying()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			GameObject hit = new GameObject("ShieldHit");
			// The hit is made by hand with a 1 s lifetime.
			hit.AddComponent<ShieldHitParticles>().timeUntilDestroy = 1f;
			Transform car = Session.FindAny("Car_Plane").transform;
			car.position = new Vector3(-1.5f, 3f, 0);
			// Before a run starts, 1.5 s passes without using up the lifetime, and the hit sits on
			// the car.
			game.Run("wait 1.5");
			Assert.True(hit);
			Assert.Equal(car.position, hit.transform.position);
			StartRun(game);
			// Time spent paused does not count either; after unpausing, 0.9 s leaves it alive and
			// 0.2 s more (1.1 s in all) destroys it.
			game.Run("send Scripts SetPaused True");
			game.Run("wait 1.5");
			Assert.True(hit);
			game.Run("send Scripts SetPaused False");
			game.Run("wait 0.9");
			Assert.True(hit);
			game.Run("wait 0.2");
			Assert.False(hit);
		}
	}

	[Fact]
	public void SkidmarksStartAtTheTrailingWheelsStopAndClear()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			Transform car = Session.FindAny("Car_Plane").transform;
			ParticleSystem left = Get<ParticleSystem>("SkidmarkLeft"), right = Get<ParticleSystem>("SkidmarkRight");
			game.Run("send Skidmarks createSkidmarks");
			Transform skid = Session.FindAny("Skidmarks").transform;
			// Marks start at the back wheels' x when the car is level, 0.003 above the ground,
			// with both systems playing in world space.
			Assert.Equal(Session.FindAny("BackWheels").transform.position.x, skid.position.x);
			Assert.Equal(0.003f, skid.position.y, 4);
			Assert.True(left.gameObject.activeSelf && right.gameObject.activeSelf);
			Assert.True(left.isPlaying && right.isPlaying);
			Assert.Equal(ParticleSystemSimulationSpace.World, left.simulationSpace);
			// The left system's local z is matched to the left wheel's world z.
			Assert.Equal(Session.FindAny("LeftWheel").transform.position.z, left.transform.localPosition.z);

			game.Run("wait 0.2");    // skidmarkTime
			// After the skid time, both systems pause and switch to local space, and the static
			// stopped flag is set.
			Assert.True(left.isPaused && right.isPaused);
			Assert.Equal(ParticleSystemSimulationSpace.Local, right.simulationSpace);
			Assert.True(Skidmarks.skidmarksStopped);

			game.Run("send Skidmarks clearSkidmarks");
			// Clearing deactivates both particle objects.
			Assert.False(left.gameObject.activeSelf || right.gameObject.activeSelf);

			car.rotation = Quaternion.Euler(0, 0, -20f);   // nose down: the front wheels lead
			game.Run("send Skidmarks createSkidmarks");
			// With the nose down, new marks start at the front wheels' x.
			Assert.Equal(Session.FindAny("FrontWheels").transform.position.x, skid.position.x);
		}
	}

	[Fact]
	public void StartLandScrollsAwayAndHandsOverToTheLandSpawner()
	{
		if (Fresh.Run(this)) return;
		using (Session game = new Session())
		{
			game.Run("load 2");
			GameObject start = Session.FindAny("StartLand");
			// The land spawner stays off while the start land is still on screen.
			Assert.False(Get<MovingObjectSpawner>("LandSpawner").enabled);
			StartRun(game);
			game.Run("wait 2");
			// The start land moves left by the distance travelled, from x 0.
			Assert.Equal(-LevelManager.distTravelled, start.transform.position.x, 2);
			Assert.True(start.activeSelf);
			game.Run("wait 0.6");    // past -20
			Assert.False(start.activeSelf);
			// Once the start land is deactivated, the spawner is switched on and pieces of land
			// follow.
			Assert.True(Get<MovingObjectSpawner>("LandSpawner").enabled);
			game.Run("wait 3");
			Assert.NotEmpty(Spawned("Land"));
		}
	}
}
