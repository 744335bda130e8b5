/*
 * Holds the game's audio sources and the in-game sound on/off button. Start builds the effects
 * list, remembers the music's starting volume and applies the stored SoundOn setting; ToggleSound
 * flips that setting, saving it as 0 or 1 and swapping the on/off sprites and their shadows.
 * SetPausedState halves the music volume and mutes effects while paused, and each Play method
 * starts its single source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public AudioSource initialBoostAudio;
	public AudioSource loopBoostAudio;
	public AudioSource seagullAudio;
	public AudioSource skidAudio;
	public AudioSource cloudAudio;
	public AudioSource splashAudio;
	public AudioSource fuelCollectAudio;
	public AudioSource coinCollectAudio;
	public AudioSource rampSpeedAudio;
	public AudioSource beep1;
	public AudioSource beep2;
	public AudioSource highscoreRibbonAudio;
	public AudioSource balloonAudio;
	public AudioSource helicopterAudio;
	public AudioSource cliffAudio;
	public AudioSource balloonBasketAudio;
	public AudioSource shieldBreakAudio;
	public AudioSource carHornAudio;
	public AudioSource dolphinAudio;
	public AudioSource windAudio;
	public AudioSource tokenCollectAudio;
	public AudioSource countdownTickAudio;
	public AudioSource countdownHornAudio;
	public GameObject soundOnSprite;
	public GameObject soundOffSprite;
	public GameObject soundOnShadowSprite;
	public GameObject soundOffShadowSprite;
	public GameObject musicObj;
	AudioSource musicAudio;
	float musicStartVolume;

	AudioSource[] effects;

	bool soundOn = true;
	void Start()
	{
		// Only sources in this array are muted by SetPausedState; the token collect, countdown
		// tick and countdown horn sources are not listed, so pausing does not mute them.
		effects = new AudioSource[]
		{
		initialBoostAudio,
		loopBoostAudio,
		seagullAudio,
		skidAudio,
		cloudAudio,
		splashAudio,
		fuelCollectAudio,
		coinCollectAudio,
		rampSpeedAudio,
		beep1,
		beep2,
		highscoreRibbonAudio,
		balloonAudio,
		helicopterAudio,
		cliffAudio,
		balloonBasketAudio,
		shieldBreakAudio,
		carHornAudio,
		dolphinAudio,
		windAudio
		};

		musicAudio = musicObj.GetComponent<AudioSource>();
		// Captured once, so pausing always halves and restores from the level set on the source
		// rather than compounding.
		musicStartVolume = musicAudio.volume;

		// Toggle bool = 0 for false, 1 for true
		if(PlayerPrefs.GetInt("SoundOn", 1) < 1)
		{
			AudioListener.volume = 0f;
			SoundOff();
		}

		musicObj.SetActive(true);
	}

	/// <summary>
	/// SoundOn and SoundOff keep the soundOn flag, the four sprites and the global listener volume
	/// in step; the listener volume silences every source, music included.
	/// </summary>
	void SoundOn()
	{
		soundOn = true;
		soundOffSprite.SetActive(false);
		soundOffShadowSprite.SetActive(false);
		soundOnSprite.SetActive(true);
		soundOnShadowSprite.SetActive(true);
		AudioListener.volume = 1f;
	}

	void SoundOff()
	{
		soundOn = false;
		soundOnSprite.SetActive(false);
		soundOnShadowSprite.SetActive(false);
		soundOffSprite.SetActive(true);
		soundOffShadowSprite.SetActive(true);
		AudioListener.volume = 0f;
	}

	public void ToggleSound()
	{
		// The setting is saved before the change is applied, so the stored value matches the new
		// state.
		if(soundOn)
		{
			// Toggle bool = 0 for false, 1 for true
			PlayerPrefs.SetInt("SoundOn", 0);
			SoundOff();
		}
		else if(!soundOn)
		{
			// Toggle bool = 0 for false, 1 for true
			PlayerPrefs.SetInt("SoundOn", 1);
			SoundOn();
		}
	}

	public void SetPausedState(bool paused)
	{
		// For example, music starting at 0.8 plays at 0.4 while paused and returns to 0.8 when
		// unpaused.
		musicAudio.volume = paused ? musicStartVolume/2f : musicStartVolume;
		for(int i=0; i<effects.Length; i++)
		{
			effects[i].mute = paused;
		}
	}

	public void PlayBeep1()
	{
		beep1.Play();
	}

	public void PlayBeep2()
	{
		beep2.Play();
	}

	public void PlayBoostSound()
	{
		loopBoostAudio.Play();
	}

	public void StopBoostSound()
	{
		// Stops both the initial and the looping boost sources.
		initialBoostAudio.Stop();
		loopBoostAudio.Stop();
	}

	public void PlaySeagullSound()
	{
		seagullAudio.Play();
	}

	public void PlaySkidSound()
	{
		// Each skid plays at a random pitch between 0.8 and 1.5 so repeats sound different.
		skidAudio.pitch = Random.Range(0.8f, 1.5f);
		skidAudio.Play();
	}

	public void PlayCloudSound()
	{
		cloudAudio.Play();
	}

	public void PlaySplashSound()
	{
		splashAudio.Play();
	}

	public void PlayFuelCollectSound()
	{
		fuelCollectAudio.Play();
	}

	public void PlayCoinCollectSound()
	{
		coinCollectAudio.Play();
	}

	public void PlayRampSpeedAudio()
	{
		rampSpeedAudio.Play();
	}

	public void PlayHighscoreRibbonAudio()
	{
		highscoreRibbonAudio.Play();
	}

	public void PlayBalloonBasketAudio()
	{
		balloonBasketAudio.Play();
	}

	public void PlayHelicopterAudio()
	{
		helicopterAudio.Play();
	}

	public void PlayCliffAudio()
	{
		cliffAudio.Play();
	}

	public void PlayBalloonAudio()
	{
		balloonAudio.Play();
	}

	public void PlayShieldBreakAudio()
	{
		shieldBreakAudio.Play();
	}

	public void PlayCarHornAudio()
	{
		carHornAudio.Play();
	}

	public void PlayDolphinAudio()
	{
		dolphinAudio.Play();
	}

	public void PlayTokenCollectSound()
	{
		tokenCollectAudio.Play();
	}

	public void PlayCountdownTickSound()
	{
		countdownTickAudio.Play();
	}

	public void PlayCountdownHornSound()
	{
		countdownHornAudio.Play();
	}
}
