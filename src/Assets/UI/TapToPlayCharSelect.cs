using UnityEngine;

public class TapToPlayCharSelect : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Choose saves the centred skin first; TapToPlay starts with the current selection.
	/// </summary>
	public void Choose() {
		Singleton <GUIController>.Instance.SelectChar ();
	}

	public void TapToPlay() {
		Singleton <GameController>.Instance.StartGame ();
	}
}
