/*
 * Connects shop buttons to Android in-app billing. The purchase methods disable the pressed
 * button, remember it and send a product ID to AndroidInAppPurchaseManager. CompletePurchase then
 * grants the product by ID, re-enables the remembered buttons and forgets them. RestorePurchases
 * reapplies only the golden skin, dog and no-ads products, and only while the game still shows
 * them as unowned. PlayerPrefs stores no-ads ownership and the burger count.
 */
using UnityEngine;
using UnityEngine.UI;
using utils.Ads;

public class Store : Singleton<Store>
{
	/// <summary>
	/// Product IDs that CompletePurchase and RestorePurchases compare incoming IDs against.
	/// </summary>
	public string iapGoldenSkin {
		get{ return "iap.goldenskin"; }
	}

	public string iapDoggy {
		get{ return "iap.doggy"; }
	}

	public string iapNoAdsForever {
		get{ return "iap.noadsforever"; }
	}

	public string iapBurger_099 {
		get{ return "iap.burger.099"; }
	}

	public string iapBurger_199 {
		get{ return "iap.burger.199"; }
	}

	public string iapBurger_499 {
		get{ return "iap.burger.499"; }
	}

	public string iapBurger_999 {
		get{ return "iap.burger.999"; }
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Init ()
	{

	}

	public void PurchaseCharSkin (string skinID)
	{
		AndroidInAppPurchaseManager.Client.Purchase (skinID);
	}

	public void PurchaseDog ()
	{
		AndroidInAppPurchaseManager.Client.Purchase (iapDoggy);
	}

	/// <summary>
	/// Only the last pressed no-ads button is remembered; a second press before completion replaces
	/// it.
	/// </summary>
	private BurgerShopNoAds cashedBurgerShopNoAds;

	public void PurchaseNoAds (BurgerShopNoAds noAds)
	{
		// Disabling the button blocks repeat presses until CompletePurchase or
		// SetButtonInteractable turns it back on.
		noAds.GetComponent<Button> ().interactable = false;
		cashedBurgerShopNoAds = noAds;
		AndroidInAppPurchaseManager.Client.Purchase (iapNoAdsForever);
	}

	private BurgerShopPurchase cashedBurgerShopPurchase;

	public void PurchaseBurger (BurgerShopPurchase button)
	{
		button.GetComponent<Button> ().interactable = false;
		cashedBurgerShopPurchase = button;
		// The button's GameObject name is sent as the product ID, so each burger button must be
		// named like iap.burger.099.
		AndroidInAppPurchaseManager.Client.Purchase (button.name);

		if (Debug.isDebugBuild) {
			AndroidMessage.Create ("Buing", button.name);
		}
	}

	/// <summary>
	/// Re-enables the remembered buttons without forgetting them, unlike CompletePurchase.
	/// </summary>
	public void SetButtonInteractable ()
	{
		if (cashedBurgerShopPurchase != null && cashedBurgerShopPurchase.GetComponent<Button> () != null) {
			cashedBurgerShopPurchase.GetComponent<Button> ().interactable = true;
		}
		if (cashedBurgerShopNoAds != null && cashedBurgerShopNoAds.GetComponent<Button> () != null) {
			cashedBurgerShopNoAds.GetComponent<Button> ().interactable = true;
		}
	}

	public void CheckNoAdsPurchased (GameObject shopObject)
	{
		// Reads -1 when the key is unset. A value of 1 hides the NoAds item, -1 shows it, and any
		// other value leaves it unchanged.
		int value = PlayerPrefs.GetInt (iapNoAdsForever, -1);
		if (value == 1) {
			shopObject.transform.FindChild ("Shop/GoodsPanel/NoAds").gameObject.SetActive (false);
		} else if (value == -1) {
			shopObject.transform.FindChild ("Shop/GoodsPanel/NoAds").gameObject.SetActive(true);
		}
	}

	public void CompletePurchase (string productID)
	{
		if (cashedBurgerShopPurchase != null) {
			cashedBurgerShopPurchase.GetComponent<Button> ().interactable = true;
			cashedBurgerShopPurchase = null;
		}

		if (productID == iapGoldenSkin) {
			Camera.main.GetComponent<CameraMove> ().charSelect_UI.transform.FindChild ("charSkin_10").GetComponent<Player_UI> ().Unlock ();

			Camera.main.GetComponent<CameraMove> ().selectionPanel.UnlockOnEnable ();
		} else if (productID == iapDoggy) {
			Singleton<GameController>.Instance.PurchaseDog ();

			Camera.main.GetComponent<CameraMove>().selectionPanel.HideDog_UI();
		} else if (productID == iapNoAdsForever) {
			Camera.main.GetComponent<CameraMove> ().burgerShopPanel.transform.FindChild ("Shop/GoodsPanel/NoAds").gameObject.SetActive (false);
			// The stored 1 under the product ID is what CheckNoAdsPurchased reads later to keep
			// the item hidden.
			PlayerPrefs.SetInt (iapNoAdsForever, 1);
			AdManager.getInstance ().hideBanner ();
		} else if (productID == iapBurger_099) {
			// Coin grants per pack: 099 gives 50, 199 gives 120, 499 gives 350, 999 gives 800.
			// After each grant the new total is shown and saved to BurgersCollected.
			Singleton<GameDB> .Instance.IncreaseCoinsBy (50);
			Singleton<GUIController> .Instance.ShowCollectedBurgers ();
			PlayerPrefs.SetInt ("BurgersCollected", Singleton<GameDB> .Instance.GetCurrentCoins ());
		} else if (productID == iapBurger_199) {
			Singleton<GameDB> .Instance.IncreaseCoinsBy (120);
			Singleton<GUIController> .Instance.ShowCollectedBurgers ();
			PlayerPrefs.SetInt ("BurgersCollected", Singleton<GameDB> .Instance.GetCurrentCoins ());
		} else if (productID == iapBurger_499) {
			Singleton<GameDB> .Instance.IncreaseCoinsBy (350);
			Singleton<GUIController> .Instance.ShowCollectedBurgers ();
			PlayerPrefs.SetInt ("BurgersCollected", Singleton<GameDB> .Instance.GetCurrentCoins ());
		} else if (productID == iapBurger_999) {
			Singleton<GameDB> .Instance.IncreaseCoinsBy (800);
			Singleton<GUIController> .Instance.ShowCollectedBurgers ();
			PlayerPrefs.SetInt ("BurgersCollected", Singleton<GameDB> .Instance.GetCurrentCoins ());
		}

		if (cashedBurgerShopNoAds != null) {
			cashedBurgerShopNoAds.GetComponent<Button> ().interactable = true;
			cashedBurgerShopNoAds = null;
		}

		if (cashedBurgerShopPurchase != null) {
			cashedBurgerShopPurchase.GetComponent<Button> ().interactable = true;
			cashedBurgerShopPurchase = null;
		}
	}

	/// <summary>
	/// Calls CompletePurchase only while the item still looks unowned: skin still locked, dog not
	/// bought, or NoAds item still visible. Burger IDs and unknown IDs are ignored here, so
	/// consumables are not granted again.
	/// </summary>
	public void RestorePurchases (string productID)
	{
		string iapID = null;
		if (productID == iapGoldenSkin) {
			if (!Camera.main.GetComponent<CameraMove> ().charSelect_UI.transform.FindChild ("charSkin_10").GetComponent<Player_UI>().unlocked) {
				iapID = productID;
			}
		} else if (productID == iapDoggy) {
			if (!Singleton<GameController>.Instance.isDogPurchased) {
				iapID = productID;
			}
		} else if (productID == iapNoAdsForever) {
			if (Camera.main.GetComponent<CameraMove> ().burgerShopPanel.transform.FindChild ("Shop/GoodsPanel/NoAds").gameObject.activeSelf) {
				iapID = productID;
			}
		}

		if (iapID != null) {
			CompletePurchase (iapID);
		}
	}
}
