using UnityEngine;

public class BurgerShopNoAds : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Vibrates, then passes itself to the store, which disables this button until the purchase
	/// completes.
	/// </summary>
	public void OnClick (){
		VibroController.Vibrate ();
		Singleton<Store>.Instance.PurchaseNoAds (this);
	}
}
