using UnityEngine;

public class CloseHelpPanel : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Hides help without vibrating, unlike most other buttons.
	/// </summary>
	public void OnCLick() {
		Singleton<GUIController>.Instance.HideHelpPanel ();
	}
}
