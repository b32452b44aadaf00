using UnityEngine;

public class UnlockIcon : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Animation event. Disabling the Animator lets PurchaseButton replay it by enabling it again.
	/// </summary>
	public void OnAnimationEnd() {
		GetComponent<Animator> ().enabled = false;
	}
}
