using UnityEngine;

public class RestoreButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Gives haptic feedback on click; nothing else runs here.
	/// </summary>
	public void OnClick() {
		VibroController.Vibrate ();
	}
}
