using UnityEngine;

public class SkinSelectionButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Opens skin selection, which hides active enemies in the first five levels.
	/// </summary>
	public void OnClick() {
		VibroController.Vibrate ();
		Singleton<GUIController>.Instance.ShowSkinSelectionPanel ();
	}
}
