/*
 * Runs a reward wheel. AddDistance adds distance to a total in PlayerPrefs and flags the wheel
 * once it reaches 150; ShowPrizeWheelIfEarned then opens it, and DoUseWheelPressed requests a
 * rewarded ad. AdFinished(true) starts SpinWheel, which eases the wheel up to speed, spins until
 * StopPressed, then eases it down over a random time. The final angle is mapped to one of eight
 * 45-degree segments, and that prize goes to PlayerPrefs powerup counts, the CoinManager or the
 * BonusTokens component on this object.
 */
using System.Collections;
using UnityEngine;

public class PrizeWheel : MonoBehaviour 
{
	public GameObject prizeWheelParentObj;
	public TweenAlpha prizeWheelSubParentTween;
	public UILabel nextPrizeWheelDistLabel;
	public Transform wheelTransform;
	public AnimationCurve spinAnimCurve;
	public float timeToFullSpeed = 1.0f;
	public float topSpinSpeed = 10.0f;
	public float minTimeToStop = 2.0f;
	public float maxTimeToStop = 3.0f;

	public GameObject screen1Parent;
	public GameObject screen2Parent;
	public GameObject screen2StopButtonObj;
	public GameObject screen3Parent;
	public UILabel screen3WonLabel;

	public UITexture[] segmentTextures;

	public Color greenColour;

	public TweenScale radialGlowTween;

	public GameObject starParticlesPrefab;

	private bool showWheel;
	private int distNeededToShowWheel = 150;

	private UnityAdsManager ads;
	private bool stopSpin;

	private AudioSource clickAudioSrc;

	/// <summary>
	/// Last value of the wheel's angle, offset by 22.5 and taken modulo 45; RotateWheel compares
	/// against it to click at segment edges.
	/// </summary>
	private float prevMod = 22.5f;
	/// <summary>
	/// Blocks repeated ad requests while one is pending; only a failed ad clears it here.
	/// </summary>
	private bool waitingForAd;

	void Start () 
	{
		ads = GameObject.Find("UnityAdsManager").GetComponent<UnityAdsManager>();
		clickAudioSrc = wheelTransform.GetComponent<AudioSource>();
	}

	public void ShowPrizeWheelIfEarned()
	{
		if(showWheel)
		{
			prizeWheelParentObj.SetActive(true);
			prizeWheelSubParentTween.PlayForward();
		}
	}

	/// <summary>
	/// Example: a stored 80 plus 100 gives 180, which reaches 150, so the store resets to 0 and the
	/// label shows the full 150m; a stored 0 plus 100 shows 50m.
	/// </summary>
	public void AddDistance(int dist)
	{
		int oldDist = PlayerPrefs.GetInt("PrizeWheelDist", 0);
		oldDist += dist;

		PlayerPrefs.SetInt("PrizeWheelDist", oldDist);

		if(oldDist >= distNeededToShowWheel)
		{
			PlayerPrefs.SetInt("PrizeWheelDist", 0);
			showWheel = true;
		}

		nextPrizeWheelDistLabel.text = "NEXT FREE GIFT: " + (distNeededToShowWheel - oldDist > 0 ? 
		                                                    distNeededToShowWheel - oldDist : distNeededToShowWheel) + "m";
	}

	public void DoUseWheelPressed()
	{
		Debug.Log("Prize wheel tick pressed, waiting for ad = " + waitingForAd);

		if(!waitingForAd)
		{
			Debug.Log("Waiting for ad TRUE");
			
			waitingForAd = true;

			Debug.Log("Prize wheel tick - not waiting for an ad so call for an ad");
			ads.ShowAd(true);
		}
	}

	public void DontUseWheelPressed()
	{
		prizeWheelParentObj.SetActive(false);
	}

	public void StopPressed()
	{
		stopSpin = true;
		screen2StopButtonObj.SetActive(false);
	}

	public void ContinuePressed()
	{
		prizeWheelParentObj.SetActive(false);
	}

	public void AdFinished(bool success)
	{
		if(success)
		{
			Debug.Log("Reward ad finished - spin the wheel!");
			StartCoroutine(SpinWheel());
		}
		else
		{
			Debug.Log("Waiting for ad FALSE");
			waitingForAd = false;

			Debug.Log("Failed to show ad for prize wheel");
		}
	}

	private void RotateWheel(float rotSpeed)
	{	
		// rotSpeed is in degrees per frame; the negative sign turns the wheel so that its z angle
		// decreases.
		wheelTransform.Rotate(Vector3.forward * -rotSpeed);

		// The offset puts segment edges at z = 22.5 + 45k. As z falls across an edge the result
		// wraps from near 0 to near 45 (z 23 gives 0.5, z 22 gives 44.5), and that rise plays one
		// click.
		float angleMod = (wheelTransform.eulerAngles.z + 22.5f) % 45;
		if(angleMod > prevMod)
		{
			clickAudioSrc.Play();
		}

		prevMod = angleMod;
	}

	private IEnumerator SpinWheel()
	{
		screen1Parent.SetActive(false);
		screen2Parent.SetActive(true);

		yield return new WaitForSeconds(0.5f);
		float spinSpeed = 0;
		float timer = 0;

		// Speed follows the curve from 0 to topSpinSpeed over timeToFullSpeed seconds, then holds
		// until stopSpin is set.
		while(timer <= timeToFullSpeed)
		{
			spinSpeed = Mathf.Lerp(0, topSpinSpeed, spinAnimCurve.Evaluate(timer / timeToFullSpeed));

			timer += Time.deltaTime;

			RotateWheel(spinSpeed);
			yield return null;
		}

		screen2StopButtonObj.SetActive(true);
		while(!stopSpin)
		{
			RotateWheel(spinSpeed);
			yield return null;
		}

		timer = 0;
		// A random slowdown length changes where the wheel comes to rest.
		float timeToStop = Random.Range(minTimeToStop, maxTimeToStop);
		while(timer <= timeToStop)
		{
			spinSpeed = Mathf.Lerp(topSpinSpeed, 0, spinAnimCurve.Evaluate(timer / timeToStop));

			timer += Time.deltaTime;

			RotateWheel(spinSpeed);
			yield return null;
		}

		Debug.Log("Spin finished! NOW WORK OUT THE PRIZE!");

		yield return new WaitForSeconds(0.3f);

		// Vector3.Angle is unsigned, from 0 to 180; the sign of the cross product's z makes it
		// negative on one side, giving a signed angle from -180 to 180 between the wheel's up and
		// world up.
		float angle = Vector3.Angle(wheelTransform.up, Vector3.up);
		Vector3 cross = Vector3.Cross(wheelTransform.up, Vector3.up);
		if (cross.z > 0) angle = -angle;

		string winText = "YOU'VE WON\n";
		CoinManager coinManager = GetComponent<CoinManager>();

		// Each 45-degree band maps to one segment, with 0 at the centre of the magnet segment. An
		// angle of 100 falls between 67.5 and 112.5 and wins the bundle; angles near 180 on either
		// side give the boost.
		if(angle > 0) // right hand side of wheel
		{
			if(angle <= 22.5f) // x1 magnet
			{
				Debug.Log("1 Magnet");
				winText += "A MAGNET\nPOWERUP";
				segmentTextures[0].color = greenColour;

				PlayerPrefs.SetInt("NumberOfMagnets", PlayerPrefs.GetInt("NumberOfMagnets", 0) + 1);
			}
			else if(angle <= 67.5f) // 20 coins
			{
				Debug.Log("20 Coins");
				winText += "20 COINS";
				segmentTextures[1].color = greenColour;

				coinManager.AddCoinsWithoutParticles(20);
			}
			else if(angle <= 112.5f) //  boost, magnet, shield
			{
				Debug.Log("1 Bundle");
				winText += "A BOOST,\nMAGNET\n& SHIELD";
				segmentTextures[2].color = greenColour;
				PlayerPrefs.SetInt("NumberOfShields", PlayerPrefs.GetInt("NumberOfShields", 0) + 1);
				PlayerPrefs.SetInt("NumberOfBoosts", PlayerPrefs.GetInt("NumberOfBoosts", 0) + 1);
				PlayerPrefs.SetInt("NumberOfMagnets", PlayerPrefs.GetInt("NumberOfMagnets", 0) + 1);
			}
			else if(angle <= 157.5f) // 40 coins
			{
				Debug.Log("40 Coins");
				winText += "40 COINS";
				segmentTextures[3].color = greenColour;

				coinManager.AddCoinsWithoutParticles(40);
			}
			else // x1 boost
			{
				Debug.Log("1 Boost");
				winText += "A BOOST\nPOWERUP";
				segmentTextures[4].color = greenColour;

				PlayerPrefs.SetInt("NumberOfBoosts", PlayerPrefs.GetInt("NumberOfBoosts", 0) + 1);
			}
		}
		else // left side of the wheel
		{
			if(angle <= -157.5f) // x1 boost
			{
				Debug.Log("1 Boost");
				winText += "A BOOST\nPOWERUP";
				segmentTextures[4].color = greenColour;

				PlayerPrefs.SetInt("NumberOfBoosts", PlayerPrefs.GetInt("NumberOfBoosts", 0) + 1);
			}
			else if(angle <= -112.5f) // 60 coins
			{
				Debug.Log("60 Coins");
				winText += "60 COINS";
				segmentTextures[5].color = greenColour;

				coinManager.AddCoinsWithoutParticles(60);
			}
			else if(angle <= -67.5f) // x1 shield
			{
				Debug.Log("1 Shield");
				winText += "A SHIELD\nPOWERUP";
				segmentTextures[6].color = greenColour;

				PlayerPrefs.SetInt("NumberOfShields", PlayerPrefs.GetInt("NumberOfShields", 0) + 1);
			}
			else if(angle <= -22.5f) // 1 bonus token
			{
				Debug.Log("1 Bonus Token");
				winText += "A BONUS\nTOKEN";
				segmentTextures[7].color = greenColour;
				GetComponent<BonusTokens>().TokenWon();
				GetComponent<GameOver>().RefreshBonusButton();
			}
			else // magnet
			{
				Debug.Log("1 Magnet");
				winText += "A MAGNET\nPOWERUP";
				segmentTextures[0].color = greenColour;

				PlayerPrefs.SetInt("NumberOfMagnets", PlayerPrefs.GetInt("NumberOfMagnets", 0) + 1);
			}
		}

		winText += "!";

		screen2Parent.SetActive(false);
		screen3Parent.SetActive(true);
		screen3WonLabel.text = winText;
		radialGlowTween.gameObject.SetActive(true);
		radialGlowTween.ResetToBeginning();
		radialGlowTween.PlayForward();

		// Spawns a star effect 150 units left of the prefab's own position, using the prefab's
		// rotation.
		Instantiate(starParticlesPrefab, starParticlesPrefab.transform.position - new Vector3(150, 0, 0), starParticlesPrefab.transform.rotation);
	}
}
