using UnityEngine;

public class TESTiOSIAP : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Only vibrates; this handler starts no purchase.
	/// </summary>
	public void OnClick() {
	   VibroController.Vibrate();
	}
}
