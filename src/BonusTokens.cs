/*
 * Tracks up to three bonus tokens, stored under the PlayerPrefs key "BonusTokens". Start restores
 * the count, shows that many filled icons and disables the token spawner when the set is full.
 * TokenWon fills the next slot and saves at once. TokenCollected fills the next slot with a pop
 * tween and, on the third token, stops the spawner's coroutines and replays all three tweens, but
 * it does not write to PlayerPrefs itself; SaveTokens does.
 */
using UnityEngine;
using System.Collections;

public class BonusTokens : MonoBehaviour {

	public GameObject[] filledTokenObjs;
	public GameObject[] emptyTokenObjs;
	public MovingObjectSpawner tokenSpawnerScript;

	private UISprite[] filledTokenSprites;
	private TweenScale[] filledTokenTweens;
	
	private int numCollected;
	private const int maxNumTokens = 3;
	
	void Start () {
		//create arrays
		filledTokenSprites = new UISprite[maxNumTokens];
		filledTokenTweens = new TweenScale[maxNumTokens];
		// Both object arrays need at least three entries, since slots 0 to 2 are read here.
		for(int i = 0; i < maxNumTokens; i++){
			filledTokenSprites[i] = filledTokenObjs[i].GetComponent<UISprite>();
			filledTokenTweens[i] = filledTokenObjs[i].GetComponent<TweenScale>();
		}

		numCollected = PlayerPrefs.GetInt("BonusTokens", 0);

		if(numCollected >= maxNumTokens){
			tokenSpawnerScript.enabled = false;
		}
		
		for(int i = 0; i < numCollected; i++){
			filledTokenSprites[i].alpha = 1;
			emptyTokenObjs[i].SetActive(false);
		}
	}

	public void TokenWon ()
	{
		if(numCollected < maxNumTokens){
			filledTokenSprites[numCollected].alpha = 1;
			emptyTokenObjs[numCollected].SetActive(false);
			
			numCollected++;
			SaveTokens();
		}
	}

	public void TokenCollected ()
	{
		if(numCollected < maxNumTokens){
			filledTokenSprites[numCollected].alpha = 1;
			emptyTokenObjs[numCollected].SetActive(false);

			// The delay is cleared because WaitForLastTween may have set a stagger on this tween.
			filledTokenTweens[numCollected].delay = 0;
			filledTokenTweens[numCollected].ResetToBeginning();
			filledTokenTweens[numCollected].PlayForward();

			numCollected++;

			if(numCollected >= maxNumTokens){
				StartCoroutine(WaitForLastTween());
				tokenSpawnerScript.StopAllCoroutines();
			}
		}
	}

	IEnumerator WaitForLastTween ()
	{
		//wait for length of first tween
		yield return new WaitForSeconds(filledTokenTweens[0].duration + 0.2f);
		
		//tween all again
		for(int i = 0; i < maxNumTokens; i++){
			// Delays of 0, 0.2 and 0.4 make the three icons pop one after another.
			filledTokenTweens[i].delay = i * 0.2f;
			filledTokenTweens[i].ResetToBeginning();
			filledTokenTweens[i].PlayForward();
		}
	}

	public void SaveTokens ()
	{
		PlayerPrefs.SetInt("BonusTokens", numCollected);
	}

	public bool HaveEnoughTokens ()
	{
		return numCollected >= maxNumTokens;
	}

	public static int GetMaxTokens ()
	{
		return maxNumTokens;
	}

}
