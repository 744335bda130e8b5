/*
 * Awake reads the static doBonusLevel flag to decide whether this scene is turned into the bonus
 * level, then copies it into playingBonusLevel. SetUpBonusLevel swaps the car for the bird, moves
 * the camera and retargets it, turns off land and spawners, makes coins dense, and rearranges the
 * HUD and help screen. ShowBonusRadialGlow reorders the bonus button's widget depths and shows its
 * glow.
 */
using UnityEngine;

public class BonusLevel : MonoBehaviour {

	public static bool playingBonusLevel;
	public static bool doBonusLevel = false;

	public GameObject carObj, bonusBirdObj;
	public Transform mainCamTransform;
	public GameObject startLandObj;
	public GameObject[] spawnersToDisable;
	public MovingObjectSpawner coinSpawnerScript;

	//HUD
	public GameObject topLeftUIObj;
	public GameObject bonusTokenIconsObj;
	public GameObject boostBarObj;
	public UISprite coinSprite;

	//help info
	public GameObject bonusHelpScreenObj;
	public GameObject carScreenPressObj, birdScreenPressObj;
	public GameObject carHeightThumbObj, birdHeightThumbObj;

	//music
	public AudioSource musicSource;
	public AudioClip fastMusic;

	//button select
	public GameObject bonusRadialGlow;
	public UISprite bonusButtonTop, bonusButtonBottom;
	public UILabel bonusButtonLabel;
	public UISprite bonusButtonIconTop, bonusButtonIconBottom;

	private GameManager gameManagerScript;
	private HeightProgressBar heightBarScript;

	void Awake () {
		Debug.Log("do bonus = " + doBonusLevel);

		if(doBonusLevel){
			// These components are fetched only on the bonus path and are left null otherwise, so
			// SetUpBonusLevel must run after them.
			gameManagerScript = GetComponent<GameManager>();
			heightBarScript = GetComponent<HeightProgressBar>();
			SetUpBonusLevel();
		}

		playingBonusLevel = doBonusLevel;
	}

	void SetUpBonusLevel ()
	{
		// GameManager's help panel tween now points at the bonus help screen instead of its usual
		// panel.
		gameManagerScript.helpPanelTween = bonusHelpScreenObj.GetComponent<TweenAlpha>();

		//music
		musicSource.clip = fastMusic;

		//swap car with bird
		carObj.SetActive(false);
		bonusBirdObj.SetActive(true);
		//move cam
		mainCamTransform.position = new Vector3(0.9941615f, 8.695905f, -7.485405f);
		// FollowCamera is retargeted so it tracks the bird rather than the disabled car.
		mainCamTransform.GetComponent<FollowCamera>().SetTarget(bonusBirdObj.transform);
		//turn off cars/lands
		startLandObj.SetActive(false);
		for(int i = 0; i < spawnersToDisable.Length; i++){
			spawnersToDisable[i].SetActive(false);
		}
		//make coins more frequent
		coinSpawnerScript.minTimeBetweenSpawns = 0.04f;
		// Equal min and max give a fixed 0.04 gap between coin spawns.
		coinSpawnerScript.maxTimeBetweenSpawns = 0.04f;
		//set coin min height to be higher
		coinSpawnerScript.minYPos = 0.4f;
		//spawn lots of coins at start
		coinSpawnerScript.fillScreenAtStart = true;
		// With fillScreenAtStart set, the spawner is told to place 50 coins at the start.
		coinSpawnerScript.numToFillScreenWithAtStart = 50;

		//UI
		bonusTokenIconsObj.SetActive(false);
		boostBarObj.SetActive(false);
		coinSprite.leftAnchor.absolute = 50;
		coinSprite.topAnchor.absolute = -50;
		//help screen text
		carScreenPressObj.SetActive(false);
		birdScreenPressObj.SetActive(true);
		carHeightThumbObj.SetActive(false);
		birdHeightThumbObj.SetActive(true);
		//height bar set to bird
		heightBarScript.carPlaneObject = bonusBirdObj.transform;
		
		bonusHelpScreenObj.SetActive(true);
	}

	public void ShowBonusRadialGlow ()
	{
		// In NGUI a higher depth draws on top, so the order runs bottom 9, top 10, label and
		// bottom icon 11, top icon 12.
		bonusButtonTop.depth = 10;
		bonusButtonBottom.depth = 9;
		bonusButtonLabel.depth = 11;
		bonusButtonIconTop.depth = 12;
		bonusButtonIconBottom.depth = 11;

		bonusRadialGlow.SetActive(true);
	}

}
