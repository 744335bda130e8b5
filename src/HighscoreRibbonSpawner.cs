using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns a ribbon ahead of the car that scrolls past as the run reaches the saved highscore.
/// </summary>
public class HighscoreRibbonSpawner : MonoBehaviour {

	public GameObject ribbonPrefab;

	public Transform car;

	private int highscore;
	private bool ribbonAlive = false;
	public float xSpawnPos = 10f;
	public float xKillPos = -10f;
	public float carXPos = -1.5f;

	public TweenScale distLabelScaleTween;
	public TweenColor distLabelColourTween;
	public SoundManager sounds;
	// Use this for initialization
	void Start () {
		highscore = PlayerPrefs.GetInt("Highscore", 0);
		if(highscore > 0 && !BonusLevel.playingBonusLevel){
			StartCoroutine(CheckPos());
		}
	}

	public void RefreshHighscore () {
		if(!BonusLevel.playingBonusLevel){
			int actualHS = PlayerPrefs.GetInt("Highscore", 0);
			// Spawn early by the ribbon's start offset plus 2, so it reaches the car about when
			// the highscore is passed.
			if(LevelManager.distTravelled + xSpawnPos + 2f < actualHS){
				//spawn position is when distance travelled plus one second goes past the highscore
				//haven't spawned yet
				if(!ribbonAlive){
					highscore = actualHS;
				}
			}else{
				if(!ribbonAlive){
					highscore = actualHS;
					StartCoroutine(CheckPos());
				}
			}
		}
	}

	IEnumerator CheckPos () {
		// Waits until the player is within spawn distance of the highscore.
		while(LevelManager.distTravelled + xSpawnPos + 2f < highscore){
			yield return null;
		}
		ribbonAlive = true;
		GameObject spawnedRibbonObj = Instantiate(ribbonPrefab, new Vector3(xSpawnPos, 0, 0), Quaternion.identity);
		Transform spawnedRibbonTrans = spawnedRibbonObj.transform;
		Animation anim = spawnedRibbonTrans.Find("Anim").GetComponent<Animation>();
		bool playedAnim = false;
		// Moves left at level speed until off screen, then disables it rather than destroying it.
		while(spawnedRibbonTrans.position.x > xKillPos){
			spawnedRibbonTrans.position += Vector3.left * LevelManager.moveSpeed * Time.deltaTime;

			if(!playedAnim){
				// Triggers once, as the ribbon reaches the car's x.
				if(spawnedRibbonTrans.position.x <= carXPos){
					//set y to car's rounded down, then to nearest fifth (so has prob been directly under (or above) car
					float carYFifth = Mathf.Floor(car.position.y * 5f)/5f;
					spawnedRibbonTrans.position = new Vector3(spawnedRibbonTrans.position.x, carYFifth, 0);
					//sync anim speeds to level move speed
					anim.GetComponent<Animation>()["Base Stack"].speed = LevelManager.moveSpeed/2f;
					anim.Play();
					sounds.PlayHighscoreRibbonAudio();
					distLabelScaleTween.PlayForward();
					distLabelColourTween.PlayForward();

					playedAnim = true;
				}
			}
			yield return null;
		}
		spawnedRibbonObj.SetActive(false);
		ribbonAlive = false;
	}
}
