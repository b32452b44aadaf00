/*
 * Buys the skin centered in the picker. Burger-priced skins are paid from GameDB coins and
 * unlocked at once; cash-priced ones are passed to the Store by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseButton : MonoBehaviour {

	public CharSelectionPanel selectionPanel;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnClick() {
		VibroController.Vibrate ();
		Player_UI player_UI = selectionPanel.skins [selectionPanel.GetCenteredSkinNumber ()];
		if (player_UI.priceType == Player_UI.PRICETYPE.burgers) {
			// The price is parsed back from the unlock icon's PriceText label.
			int tmpPrice = int.Parse (selectionPanel.unlockIcon.transform.FindChild ("PriceText").GetComponent<Text> ().text.ToString ());
			if (Singleton<GameDB>.Instance.GetCurrentCoins () >= tmpPrice) {
				Singleton<GameDB>.Instance.DecreaseCoinsBy (tmpPrice);
				Singleton<GUIController>.Instance.ShowCollectedBurgers ();
				// The new balance is saved and the panel refreshed so the choose button appears.
				PlayerPrefs.SetInt ("BurgersCollected", Singleton<GameDB>.Instance.GetCurrentCoins ());
				player_UI.Unlock ();
				selectionPanel.UnlockOnEnable ();
			} else {
				// Enabling the animator replays the icon's animation; UnlockIcon turns it off at
				// the end.
				selectionPanel.unlockIcon.GetComponent<Animator>().enabled =true;
			}
		} else if (player_UI.priceType == Player_UI.PRICETYPE.cash) {
			if (player_UI.name == "Dog_UI") {
				Singleton<Store>.Instance.PurchaseDog ();
			} else if (player_UI.name == "charSkin_10") {
				Singleton<Store>.Instance.PurchaseCharSkin (Singleton<Store>.Instance.iapGoldenSkin);
			}
		}
	}
}
