using UnityEngine;

public class NextButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Restarts through GameController without vibrating, unlike most buttons.
	/// </summary>
	public void OnClick() {
		Singleton <GameController>.Instance.Restart ();
	}
}
