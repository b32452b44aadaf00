/*
 * Toggles sound using two box objects. Unchecking stops the music and any shield sound, then turns
 * sound off; checking turns sound on and starts the music for the current phase.
 */
using UnityEngine;

public class CheckBoxButton : MonoBehaviour {
	public GameObject box_empty;
	public GameObject box_checked;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void OnClick() {
		VibroController.Vibrate ();
		// State is read from which box is active; if both or neither are active, it only logs an
		// error.
		if (box_empty.activeSelf == false && box_checked.activeSelf == true) {
			box_empty.SetActive (true);
			box_checked.SetActive (false);

			SoundController.StopGameMusic ();
			SoundController.StopMenuTheme ();
			if (Singleton <PlayerController>.Instance.player.isShielded) {
				SoundController.StopShieldSound (Singleton <PlayerController>.Instance.player.shieldBubble);
			}
			SoundController.SetSoundOn (false);
		
		} else if (box_empty.activeSelf == true && box_checked.activeSelf == false) {
			box_empty.SetActive (false);
			box_checked.SetActive (true);

			SoundController.SetSoundOn (true);
			// Other phases start no music.
			if (Singleton <GameController>.Instance.phase == GameController.PHASE.game) {
				SoundController.PlayGameMusic ();
			} else if (Singleton <GameController>.Instance.phase == GameController.PHASE.preGame) {
				SoundController.PlayMenuTheme ();
			}
		} else {
			Debug.LogError ("incorrect conditions");
		}
	}
}
