/*
 * Drives the player bird in the bonus level. Each frame while playing and not paused, device tilt
 * sets the bird's roll, the global physics gravity and a speed change sent to LevelManager, and
 * taps add an upward impulse. The bird's x and z stay pinned, its height is capped at maxYPos with
 * a small downward bounce, and dropping below -0.7 ends the run in the water. Death and Killed
 * stop the level through LevelManager and GameManager and clear the static GameManager.playing
 * flag. Start must run before GameStarted or ScreenTapped, because it looks up the managers and
 * the flap animation.
 */
using UnityEngine;
using System.Collections;

public class BonusBirdControl : MonoBehaviour {

	public float flapStrength;
	public Transform mainCam;
	public GameObject splashPrefab;
	public Transform shadowTransform;
	public GameObject birdParticlesPrefab;
	public AudioSource flapAudio;

	//rotation
	private float prevInputX;
	private float rotationSpeed = 2;
	private float rotationLimit = 90;
	/// <summary>
	/// Full rotation span, set in Start to 180 (twice the limit of 90), used to turn a roll angle
	/// into a 0 to 1 fraction.
	/// </summary>
	private float rotMinMaxDiff;
	
	//gravity
	private float minGravity = -4;
	private float maxGravity = -8;
	/// <summary>
	/// Set in Start to -8 - (-4) = -4, so subtracting it times a fraction moves gravity from -8
	/// toward -4.
	/// </summary>
	private float gravMinMaxDiff;

	private float maxYPos = 14;
		
	private Renderer birdRenderer;
	private Animation anim;

	//top cloud bounce
	private bool checkTopCloud = true;
	private float topCloudJumpAmount = 0.8f;

	//game control scripts
	private LevelManager levelManager;
	private SoundManager soundManager;
	private CoinManager coinManager;
	private GameManager gameManager;

	//player alive
	private	bool alive = true;
	
	void Start () {
		//find level manager scripts
		GameObject scripts = GameObject.Find("Scripts");
		levelManager = scripts.GetComponent<LevelManager>();
		coinManager = scripts.GetComponent<CoinManager>();
		gameManager = scripts.GetComponent<GameManager>();

		soundManager = GameObject.Find("Sounds").GetComponent<SoundManager>();

		Transform birdModel = transform.Find("CarJump_bird_001_FBX");
		birdRenderer = birdModel.GetComponent<Renderer>();
		anim = birdModel.GetComponent<Animation>();

		anim["Flap"].speed = 5;

		rotMinMaxDiff = rotationLimit * 2;
		gravMinMaxDiff = maxGravity - minGravity;

		levelManager.SetBaseSpeed(6);
	}

	void Update () {
		if(GameManager.playing && !Pause.paused){
			AirUpdate();
			CheckTopCloudBounce();
			// x is held at -2 and z at 0; -2 is also the x at which the BonusTimer car kills the
			// bird.
			transform.position = new Vector3(-2, transform.position.y, 0);
		}
		CheckWaterDeath();
		RestrictPosition();
		//make shadow follow air
		shadowTransform.position = transform.position;
	}

	/// <summary>
	/// Tilt fraction to gravity: 0 (full roll one way) gives -8, 0.5 (level) gives -8 + 2 = -6,
	/// 0.75 gives the weakest pull of -5, and above 0.75 the curve mirrors, so 1 gives cap - 0.25 =
	/// 0.5 and again -6.
	/// </summary>
	void AirUpdate(){
		// -------------------- ROTATION --------------------
		//get prev value lerped to current value lerp speed
		float newInputX = Mathf.Lerp(prevInputX, Mathf.Clamp(Input.acceleration.x * rotationSpeed, -1, 1) ,0.1f);
		//set to prev
		prevInputX = newInputX;
		//get air rotation
		float rot = Mathf.Clamp(newInputX * rotationLimit * -1, -rotationLimit, rotationLimit);
		//rotate bird
		transform.rotation = Quaternion.Euler(0, 180, -rot);
		//get percentage of rotation away from center
		float percent = (rot - (-rotationLimit)) / rotMinMaxDiff;

		// -------------------- GRAVITY -------------------
		float gravity = 0;
		float cap = 0.75f;
		if(percent < cap){
			gravity = maxGravity - (gravMinMaxDiff * percent);
		} else {
			gravity = maxGravity - (gravMinMaxDiff * (cap - (percent - cap)));
		}

		//set gravity
		Physics.gravity = new Vector3(0, gravity, 0);

		//cap to 1 when middle near 0 on edges
		float tiltSpeed = -Mathf.Abs(0.5f - percent) * 2;
		//set speed change
		levelManager.SetTiltSpeedChange(tiltSpeed);
	}

	/// <summary>
	/// Within 0.1 of the ceiling the bird's velocity is zeroed and replaced by a downward velocity
	/// change of 0.8; the check is then skipped for one frame.
	/// </summary>
	void CheckTopCloudBounce () {
		if(checkTopCloud){
			if(transform.position.y > maxYPos - 0.1f){
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				GetComponent<Rigidbody>().AddForce(0, -topCloudJumpAmount, 0, ForceMode.VelocityChange);
				StartCoroutine(WaitBeforeNextBounce());
			}
		}
	}
	
	IEnumerator WaitBeforeNextBounce ()
	{
		checkTopCloud = false;
		yield return null;
		checkTopCloud = true;
	}

	/// <summary>
	/// While playing, reaching the water runs Death as well as the splash; Death clears
	/// GameManager.playing, so later frames take the other branch. In any other state, such as
	/// after Killed, only the splash and hide run.
	/// </summary>
	void CheckWaterDeath ()
	{
		if(GameManager.playing && !Pause.paused){
			if(transform.position.y < -0.7f){
				//for stats
				StatsManager.KilledByWater();
				
				Death();
				WaterDeath();
			}
		}else{
			if(transform.position.y < -0.7f){
				WaterDeath();
			}
		}
	}

	/// <summary>
	/// Runs even when not playing, so the bird and camera stay under the cloud ceiling after game
	/// over too.
	/// </summary>
	void RestrictPosition ()
	{
		float yPos = transform.position.y;
		
		if(yPos > maxYPos){
			transform.position = new Vector3(-2, maxYPos, 0);
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}

		//move cam down so not clipped by clouds
		Vector3 pos = mainCam.position;
		// The camera is held at or below 14 - 0.8 = 13.2.
		if(pos.y > maxYPos - 0.8f){
			mainCam.position = new Vector3(pos.x, maxYPos - 0.8f, pos.z);
		}
	}

	void OnTriggerEnter (Collider col)
	{
		// Only objects tagged "coin" count, and only during live play.
		if(GameManager.playing && !Pause.paused && col.gameObject.tag == "coin"){
			soundManager.PlayCoinCollectSound();
			coinManager.CoinCollected();
			
			//for stats
			StatsManager.CoinCollected();
			
			col.gameObject.GetComponent<Collectable>().Collected();
		}
	}

	void Death ()
	{
		alive = false;

		// With the collider off, no further coin triggers reach OnTriggerEnter.
		GetComponent<Collider>().enabled = false;
		
		//stop level
		levelManager.GameOver();
		GameManager.playing = false;
		
		// Gravity is reset to the full -8 so the fall no longer depends on tilt.
		Physics.gravity = new Vector3(0, maxGravity, 0);

		//run game over func in game manager
		gameManager.GameOver();
	}

	void WaterDeath ()
	{
		shadowTransform.gameObject.SetActive(false);

		soundManager.PlaySplashSound();

		// The splash spawns just above the water line, and the bird is moved below the -0.7
		// threshold before being deactivated, which also stops its Update.
		Instantiate(splashPrefab, new Vector3(transform.position.x, -0.4f), Quaternion.identity);
		transform.position = new Vector3(transform.position.x, -0.8f, 0);
		//turn off
		gameObject.SetActive(false);
	}

	public void GameStarted ()
	{
		// Gravity and the collider are turned on here; the opening flap only happens if
		// GameManager.playing is already true, because ScreenTapped checks it.
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Collider>().enabled = true;
		//jump up at start
		ScreenTapped();
	}

	public void ScreenTapped ()
	{
		if(GameManager.playing && !Pause.paused){
			//play flap sound
			flapAudio.Play();

			//restart anim
			anim["Flap"].time = 0;
			//play anim
			anim.Play("Flap");

			GetComponent<Rigidbody>().AddForce(0, flapStrength, 0, ForceMode.Impulse);
		}
	}

	public void Killed ()
	{
		alive = false;

		//play crush sound
		GetComponent<AudioSource>().Play();

		//disable shadow
		shadowTransform.gameObject.SetActive(false);

		//spawn bird particles
		Instantiate(birdParticlesPrefab, transform.position, Quaternion.identity);

		//hide
		birdRenderer.enabled = false;
		// Gravity off and velocity zeroed leave the hidden bird in place; it is not deactivated
		// here.
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().velocity = Vector3.zero;

		//stop game
		levelManager.GameOver();
		GameManager.playing = false;

		gameManager.GameOver();
	}
	
	public bool IsAlive ()
	{
		return alive;
	}

}
