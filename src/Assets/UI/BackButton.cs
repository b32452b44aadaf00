using UnityEngine;
using UnityEngine.UI;

public class BackButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Closes settings, which restores whichever panel state was active before it opened.
	/// </summary>
	public void OnClick() {
		VibroController.Vibrate ();
		Singleton <GUIController>.Instance.HideSettingsPanel ();
	}
}
