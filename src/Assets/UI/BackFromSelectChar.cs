using UnityEngine;

public class BackFromSelectChar : MonoBehaviour {
	public CharSelectionPanel charSelectionPanel;

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Ignored while the carousel is dragging or settling, so the panel closes only at rest.
	/// </summary>
	public void OnClick() {
		if (charSelectionPanel.state == CharSelectionPanel.STATE.completed) {
			VibroController.Vibrate ();
			Singleton <GUIController>.Instance.HideSkinSelectionPanel ();
		}
	}
}
