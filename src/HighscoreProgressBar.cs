/*
 * Shows run progress as sliders, measured against the saved highscore and against friends'
 * leaderboard scores. Start reads the highscore and, when online and logged in to Facebook, asks
 * HighscoresManager for scores; these arrive through SetNumEntries, which sets the depth base, and
 * then one AddNewEntry per friend. StartSliderBars runs a per-frame coroutine during play: the car
 * slider fills until the distance passes highestScore, then stays at 1 while the flag and friend
 * sliders shrink relative to the distance. Passing a friend fades their picture and plays a scale
 * tween and a horn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighscoreProgressBar : MonoBehaviour {

	public UISlider carPosSlider;
	public UISlider flagPosSlider;

	public GameObject friendSliderPrefab;
	public GameObject slidersParentObj;

	public Transform carProgressBar;

	/// <summary>
	/// These four lists are parallel: the same index refers to the same friend, and AddNewEntry
	/// appends to all four together.
	/// </summary>
	private List<UITexture> friendProfPicTextures = new List<UITexture>();
	private List<int> friendScores = new List<int>();
	private List<UISlider> friendSliders = new List<UISlider>();
	private List<bool> friendsBeaten = new List<bool>();

	private bool showProgressBar = true;

	public UISprite flagSprite;
	public UISprite flagShadowSprite;
	public UISprite carSprite;
	public UISprite carShadowSprite;
	private TweenScale carScaleTween;

	public GameObject fbButtonObj;

	private int userHighscore;
	private bool highscoreAboveZero = true;
	/// <summary>
	/// Counts entries added so far; entry 0 sets highestScore, and each entry takes the next depth
	/// slot.
	/// </summary>
	private int currEntry = 0;
	private int highestScore;
	private int topFriendDepth;

	private bool gotFriendsScores = false;

	HighscoreRibbonSpawner ribbonSpawnerScript;

	private bool beatHighscore;

	private SoundManager sounds;

	void Start () {
		ribbonSpawnerScript = GetComponent<HighscoreRibbonSpawner>();
		sounds = GameObject.Find("Sounds").GetComponent<SoundManager>();
		carScaleTween = carSprite.GetComponent<TweenScale>();
		carScaleTween.ResetToBeginning();
		
		// Hiding uses alpha, so friend sliders are still built, but UpdateSliders is never
		// started.
		if(PlayerPrefs.GetInt("ShowProgressBar", 1) < 1 || BonusLevel.playingBonusLevel){
			showProgressBar = false;
			slidersParentObj.GetComponent<UIWidget>().alpha = 0f;
		}

		GetUserPPScore();

		//set scores for any already spawned friends
		if(InternetStateManager.HaveInternetConnection() && Facebook.Unity.FB.IsLoggedIn){
			fbButtonObj.SetActive(false);
			if(PlayerPrefs.GetInt("ShowFriendsProgress", 1) > 0){
				GetComponent<HighscoresManager>().GetSliderScores();//sets sorted lists of leaderboard to the list
			}
		}
	}

	void GetUserPPScore () {	
		userHighscore = PlayerPrefs.GetInt("Highscore", 0);
		highestScore = userHighscore;
		
		// With no highscore the car and flag are hidden, and highscoreAboveZero stops the flag
		// from moving later.
		if(userHighscore <= 0){
			highscoreAboveZero = false;
			carPosSlider.gameObject.SetActive(false);
			flagPosSlider.gameObject.SetActive(false);
		}else{
			carPosSlider.gameObject.SetActive(true);
			flagPosSlider.gameObject.SetActive(true);
		}
	}

	public void FBLoginPressed () {
		GoogleAnalyticsManager.LogButtonPress("FB_Login_Powerups");
		//login to Facebook - will then populate friends list
		FacebookStuff.LoginToPlayAgainstFriends();
	}

	public void LoginFinished () {//called when user logs in through the progress bar menu
		fbButtonObj.SetActive(false);
	}

	public void RefreshProgressBar () {
		GetUserPPScore();
		// The friends' sliders were scaled against the top friend's score when it is above the best.
		if(gotFriendsScores && friendScores[0] > highestScore){
			highestScore = friendScores[0];
		}
		ribbonSpawnerScript.RefreshHighscore();

		// Decides whether later AddNewEntry calls scale friends to the current distance rather
		// than to highestScore.
		if(LevelManager.distTravelled >= highestScore){
			beatHighscore = true;
		}else{
			beatHighscore = false;
		}
	}

	public void SetNumEntries(int num){
		//sets highest depth based on the length of the leaderboard (-1)
		topFriendDepth = num*3;

		//set depths of car sprites
		carSprite.depth = topFriendDepth + 4;
		carShadowSprite.depth = topFriendDepth + 3;
		flagSprite.depth = topFriendDepth + 2;
		flagShadowSprite.depth = topFriendDepth + 1;
	}

	//function to be called when each entry is created on leaderboard
	public void AddNewEntry (int score, string fbId) {
		// Only the first entry sets the scale. If that friend beats the user, the flag moves to
		// the user's fraction, e.g. 300 / 600 = 0.5.
		if(currEntry == 0){
			gotFriendsScores = true;

			if (userHighscore > score) {		
				highestScore = userHighscore;
			}else{					
				highestScore = score;
				//re-attach flag
				flagPosSlider.value = userHighscore*1.0f/score;
			}
		
			// Shown even when the user has no highscore, because friend scores give a scale.
			carPosSlider.gameObject.SetActive(true);
			
			if(LevelManager.distTravelled >= highestScore){
				beatHighscore = true;
			}else{
				beatHighscore = false;
			}
		}


		GameObject sliderObj = NGUITools.AddChild(slidersParentObj, friendSliderPrefab);

		UISlider slider = sliderObj.GetComponent<UISlider>();
		
		float highscore;
		// A friend at 450 against a highestScore of 600 starts at 0.75; once the highscore is
		// beaten, the current distance is the divisor instead.
		if(beatHighscore){
			highscore = LevelManager.distTravelled;
		}else{
			highscore = highestScore*1f;
		}
		
		slider.value = score*1f/highscore;
		
		// These child names must match the prefab hierarchy; both anchors stretch the bar across
		// carProgressBar.
		Transform newSlider = sliderObj.transform.Find("Sprite_bar_progress_friend");
		UIWidget newSliderWidget = newSlider.GetComponent<UIWidget>();
		newSliderWidget.leftAnchor.Set(carProgressBar, 0f, 0f);
		newSliderWidget.rightAnchor.Set(carProgressBar, 1f, 0f);
		
		
		Transform profPicParent = newSlider.Find("friend_thumb_parent");
		UITexture texture = profPicParent.Find("Texture_ProfilePic").GetComponent<UITexture>();
		// Each entry's three textures sit below the previous entry's, so earlier entries draw on
		// top.
		texture.depth = topFriendDepth - (currEntry*3);
		
		UITexture texture_white = profPicParent.Find("Texture_ProfilePicWhite").GetComponent<UITexture>();
		texture_white.depth = topFriendDepth - (currEntry*3) - 1;
		
		UITexture texture_shadow = profPicParent.Find("Texture_ProfilePicShadow").GetComponent<UITexture>();
		texture_shadow.depth = topFriendDepth - (currEntry*3) - 2;
		
		friendProfPicTextures.Add(texture);
		friendScores.Add(score);
		friendSliders.Add(slider);
		friendsBeaten.Add(false);
		
		currEntry++;
		
		// The picture loads in the background; the texture stays as it was until the download
		// finishes.
		StartCoroutine(GetProfilePic(texture, fbId));
	}
	
	public void StartSliderBars () {
		if(showProgressBar){
			StartCoroutine(UpdateSliders());
		}
	}
	
	IEnumerator UpdateSliders () {
		beatHighscore = false;

		// Ends when play stops; paused frames skip updates but still yield.
		while (GameManager.playing) {
			if(!Pause.paused){
				float dist = LevelManager.distTravelled;
				
				if(!beatHighscore){
					// For example, 250 travelled against a highestScore of 500 puts the car at
					// 0.5.
					carPosSlider.value = dist/highestScore;
					
					//set positions of the friends
					if(gotFriendsScores){
						for (int i = 0; i < friendProfPicTextures.Count; i++) {
							// friendsBeaten makes the fade, tween and horn happen once per friend.
							if(!friendsBeaten[i] && dist > friendScores[i]){
								friendsBeaten[i] = true;
								//friends pic fade out
								friendProfPicTextures[i].color = new Color(1f,1f,1f,0.5f);
								
								//car up
								carScaleTween.ResetToBeginning();
								carScaleTween.PlayForward();
								
								//car horn
								sounds.PlayCarHornAudio();
							}
						}
						
						
					}
					
					// Pins the car at the end and switches to moving the other markers instead.
					if(dist > highestScore){
						carPosSlider.value = 1f;
						beatHighscore = true;
					}
				}else{
					//set flag position
					if(highscoreAboveZero)
						flagPosSlider.value = userHighscore*1f/dist;
					
					//move the friends' bars
					if(gotFriendsScores){
						for (int i = 0; i < friendSliders.Count; i++) {
							friendSliders[i].value = friendScores[i]*1f/dist;
						}
					}
				}
			}
			yield return null;
		}
	}
	
	IEnumerator GetProfilePic (UITexture texture, string fbID) {
		
		// Fetches the friend's picture by id; on error it is only printed and the texture is left
		// unchanged.
		WWW www = new WWW("http://graph.facebook.com/" + fbID + "/picture?&width=130&height=130");
		yield return www;
		if(www.error != null){
			print ("ERROR GETTING PROFILE PIC: " + www.error);
		}else{
			
			texture.mainTexture = www.texture;
		}
	}
}
