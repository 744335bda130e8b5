/*
 * StartTimer caches the bird script, the label tweens and the SoundManager, then starts Timer.
 * Timer counts 30 seconds down only while playing and unpaused, and in the last ten seconds pulses
 * the label and ticks on each new whole number. At zero it shows "TIME!", sounds the horn and
 * starts KillingCar. KillingCar sweeps a car from x 10 to x -10 over 2 seconds of unpaused time,
 * following the bird's height, and kills the bird as the car passes x -2, where the bird is held.
 */
using UnityEngine;
using System.Collections;

public class BonusTimer : MonoBehaviour {

	public UILabel timerLabel;
	public Transform birdTransform, killingCarTransform;

	private const float bonusTime = 30;
	private BonusBirdControl birdScript;

	//timer tweens
	private TweenScale timerScaleTween;
	private TweenColor timerColourTween;

	private SoundManager sounds;

	public void StartTimer () {
		//set to start
		timerLabel.text = Mathf.RoundToInt(bonusTime).ToString();

		//get scripts
		birdScript = birdTransform.GetComponent<BonusBirdControl>();
		//get tween components - from label object
		timerScaleTween = timerLabel.gameObject.GetComponent<TweenScale>();
		timerColourTween = timerLabel.gameObject.GetComponent<TweenColor>();

		sounds = GameObject.Find("Sounds").GetComponent<SoundManager>();

		//start timing
		StartCoroutine(Timer());
	}

	IEnumerator Timer ()
	{
		float timer = bonusTime;
		int prevNum = 0;
		
		while(timer > 0){

			if(GameManager.playing && !Pause.paused){
				// Rounding up keeps the label at 10 from 10.0 down to just above 9, so the first
				// tick fires when 10 appears. prevNum starts at 0 and the first value is 30, which
				// is above 10, so no tick plays at the start.
				int num = Mathf.CeilToInt(timer);
				//update label
				timerLabel.text = num.ToString();
                if(num != prevNum && num <= 10){
					//tween
					timerScaleTween.ResetToBeginning();
					timerScaleTween.PlayForward();
					timerColourTween.ResetToBeginning();
					timerColourTween.PlayForward();
					//tick sound
					sounds.PlayCountdownTickSound();
				}
				prevNum = num;
				
				timer -= Time.deltaTime;
			}
			
			yield return null;
		}

		//play horn
		sounds.PlayCountdownHornSound();
		//show timeup
		timerLabel.text = "TIME!";
		//tween
		timerScaleTween.ResetToBeginning();
		timerScaleTween.PlayForward();
		timerColourTween.ResetToBeginning();
		timerColourTween.PlayForward();

		StartCoroutine(KillingCar());
	}

	IEnumerator KillingCar ()
	{
		//show
		killingCarTransform.gameObject.SetActive(true);
		//fly across
		float timeToFlyAcross = 2;
		float timer = 0;
		float startX = 10;
		float endX = -10;
		
		//play ramp sound
		sounds.PlayRampSpeedAudio();
		
		while(timer <= timeToFlyAcross){
			if(!Pause.paused){
				// Each frame the car's y closes 40% of the gap to the bird, while x follows
				// elapsed time linearly.
				killingCarTransform.position = new Vector3(Mathf.Lerp(startX, endX, timer / timeToFlyAcross), Mathf.Lerp(killingCarTransform.position.y, birdTransform.position.y, 0.4f), 0);

				// The IsAlive check means Killed runs only once, even though the car stays past x
				// -2 for many frames.
				if(birdScript.IsAlive()){
					if(killingCarTransform.position.x <= -2){
						birdScript.Killed();
					}
				}

				timer += Time.deltaTime;
			}
			yield return null;
		}

		//hide
		killingCarTransform.gameObject.SetActive(false);
	}

}
