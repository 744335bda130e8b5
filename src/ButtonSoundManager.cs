/*
 * Keeps a button AudioSource across scene loads in a static field; PlayButtonSound works only
 * after Start has set it.
 */
using UnityEngine;

public class ButtonSoundManager : MonoBehaviour {

	private static AudioSource btnSound;

	void Start () {
		DontDestroyOnLoad(gameObject);
		btnSound = GetComponent<AudioSource>();
	}

	public static void PlayButtonSound ()
	{
		btnSound.Play();
	}

}
