using UnityEngine;

public class TutorialButton : MonoBehaviour {
	public GameObject parentObject;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Stores 1 under the tutorial key, starts the game, then hides the tutorial object.
	/// </summary>
	public void OnClick() {
		PlayerPrefs.SetInt (Singleton <GameController>.Instance.tutorialStr, 1);
		Singleton <GameController>.Instance.StartGame ();
		parentObject.SetActive (false);
	}
}
