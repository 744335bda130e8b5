/*
 * Plays the shared button sound whenever NGUI sends this object OnClick.
 */
using UnityEngine;

public class ButtonSoundOnClick : MonoBehaviour {

	void OnClick () {
		ButtonSoundManager.PlayButtonSound();
	}

}
