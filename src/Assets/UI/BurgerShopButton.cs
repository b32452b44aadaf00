using UnityEngine;

public class BurgerShopButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Opening pauses the game; closing returns GUIController to the state held before the shop.
	/// </summary>
	public void OpenBurgerShop() {
		VibroController.Vibrate ();
		Singleton <GUIController>.Instance.ShowBurgerShop ();
	}

	public void CloseBurgerShop() {
		Debug.Log ("CloseBurgerShop");
		VibroController.Vibrate ();
		Singleton <GUIController>.Instance.HideBurgerShop ();
	}
}
