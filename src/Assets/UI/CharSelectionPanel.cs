/*
 * A swipeable character picker. A press away from UI controls starts a drag that slides the
 * characterUI strip by the pointer's world-space movement. On release, the strip eases until the
 * skin nearest the screen center sits on it, and then ShowLockedStatus shows that skin's price and
 * unlock button, or its choose button. OnEnable recenters the strip, scrolls to the saved skin and
 * reapplies the unlocks stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CharSelectionPanel : MonoBehaviour {
	/// <summary>
	/// A drag runs dragging, then intertia while easing, then completed; BackFromSelectChar acts
	/// only in completed.
	/// </summary>
	public enum STATE{ dragging, intertia, completed}

	[HideInInspector]
	public List<Player_UI> skins = new List<Player_UI> ();
	STATE _state = STATE.completed;
	public STATE state {
		get{ return _state; }
		private set{ _state = value; }
	}

	public GameObject characterUI;
	public Player_UI dog_UI;
	public GameObject background;
	public GameObject unlockIcon;
	public GameObject unlockIconCash;
	public GameObject unlockButton;
	public GameObject chooseButton;
	public GameObject backButton;
	public Text priceUnlock;
	public Text priceUnlockCash;
	public Text touchedObject;
	public Text touchFirst;

	/// <summary>
	/// Per-skin distance to centerWorld, reused between calls and reallocated when the skin count
	/// changes.
	/// </summary>
	float[] distance;
	float minDistance;

	/// <summary>
	/// World point at the viewport center, set in OnEnable; the snap target.
	/// </summary>
	Vector3 centerWorld;

	Vector3 target;

	float xCurentPixels;
	float xPreviousPixels;
	float xMovement;

	/// <summary>
	/// World-x distance still to travel while easing.
	/// </summary>
	float xPostMovement;

	void Start () {
	}

	void Update () {
		// A drag starts only on a press outside UI elements with nothing selected; buttons, labels
		// and bubbles stay hidden until it settles.
		if (Input.GetMouseButtonDown (0) &&
			!EventSystem.current.IsPointerOverGameObject()) {
			if (EventSystem.current.currentSelectedGameObject == null) {
				unlockIcon.SetActive (false);
				unlockIconCash.SetActive (false);
				unlockButton.SetActive (false);
				chooseButton.SetActive (false);
				backButton.SetActive (false);
				state = STATE.dragging;
				// Both start equal, so the first dragging frame moves nothing.
				xPreviousPixels = xCurentPixels = Input.mousePosition.x;
				xPostMovement = 0;
				for (int i = 0; i < skins.Count; i++) {
					skins [i].transform.FindChild ("Canvas/Text").gameObject.SetActive (false);
					var bubble = skins [i].transform.FindChild ("Bubble");
					if (bubble != null) {
						bubble.gameObject.SetActive (false);
					}
				}
			}
		} else if (state == STATE.dragging && Input.GetMouseButton(0)) {
			// Moves by the two positions stored last frame before reading the new one. For
			// example, 100 to 120 pixels moves the strip by GetWorldX(120) - GetWorldX(100) times
			// scrollerMovementMultiplier.
			if (Mathf.Abs(xCurentPixels - xPreviousPixels) > 0) {
				xMovement = GetWorldX (xCurentPixels) - GetWorldX (xPreviousPixels);
				xMovement *= Singleton <GameSettings>.Instance.scrollerMovementMultiplier;
				characterUI.transform.position += new Vector3 (xMovement, 0, 0);
			}
			xPreviousPixels = xCurentPixels;
			xCurentPixels = Input.mousePosition.x;
		} else if (state == STATE.dragging && Input.GetMouseButtonUp (0)) {
				OnMouseRelease ();
		} else if (Input.GetMouseButtonUp (0) && EventSystem.current.IsPointerOverGameObject ()) {
		}

		if (state == STATE.intertia) {
			InertiaTick ();
		}

		if (state == STATE.completed) {
		}
	}

	void OnMouseRelease() {
		// Shows the nearest skin's label and bubble, then sets the easing offset; for example,
		// center x 0 with the skin at 1.5 gives -1.5, moving the strip left.
		var text = skins [GetCenteredSkinNumber()].transform.FindChild ("Canvas/Text").gameObject;
		if (text != null) {
			text.SetActive (true);
		}
		var bubble = skins [GetCenteredSkinNumber()].transform.FindChild ("Bubble");
		if (bubble != null) {
			bubble.gameObject.SetActive (true);
		}
		state = STATE.intertia;
		xPostMovement = centerWorld.x - skins [GetCenteredSkinNumber ()].transform.position.x;
	}

	void InertiaTick() {
		// Each frame moves the fraction deltaTime*scrollerSpeed of the remaining offset and
		// shrinks it by the same amount; for example, 2 with fraction 0.25 moves 0.5 and leaves
		// 1.5.
		characterUI.transform.position += new Vector3 (xPostMovement * Time.deltaTime * Singleton <GameSettings>.Instance.scrollerSpeed, 0, 0);
		xPostMovement -= xPostMovement * Time.deltaTime * Singleton <GameSettings>.Instance.scrollerSpeed;
		if (Mathf.Abs (xPostMovement) <= 0.1f) {
			// Applying the last 0.1 or less at once makes the total moved equal the release
			// offset, so the skin lands on center x.
			characterUI.transform.position += new Vector3 (xPostMovement, 0, 0);
			ShowLockedStatus (skins [GetCenteredSkinNumber()].GetComponent<Player_UI>());
			state = STATE.completed;
		}
	}

	/// <summary>
	/// Compares 2D distances with z ignored; on a tie the last index wins, and with no skins it
	/// returns -1.
	/// </summary>
	public int GetCenteredSkinNumber() {
		int centeredSkinNumber = -1;
		if (distance == null || distance.Length != skins.Count) {
			distance = new float[skins.Count];
		}
		for (int i = 0; i < distance.Length; i++) {
			Vector2 tempSkinPosition = new Vector2 (skins [i].transform.position.x, skins[i].transform.position.y);
			distance [i] = Vector2.Distance (centerWorld, tempSkinPosition);
		}

		minDistance = Mathf.Min (distance);

		for (int i = 0; i < distance.Length; i++) {
			if (distance [i] == minDistance) {
				centeredSkinNumber = i;
			}
		}
		return centeredSkinNumber;
	}

	float GetWorldX(float xPixels) {
		float x = Camera.main.ScreenToWorldPoint (new Vector2 (xPixels, Screen.height / 2f)).x;
		return x;
	}

	/// <summary>
	/// Order matters here: centerWorld is set before any GetCenteredSkinNumber call, and unlocks
	/// are read before the centered skin's status is shown.
	/// </summary>
	void OnEnable() {
		background.SetActive (true);

		var centerY = Camera.main.ViewportToWorldPoint (new Vector2 (0.5f, 0.5f)).y;
		characterUI.transform.position = new Vector3(characterUI.transform.position.x, centerY, characterUI.transform.position.z);
		characterUI.SetActive(true);
		Debug.Log ("skins count on enable: " + skins.Count);
		for (int i = 0; i < skins.Count; i++) {
			skins [i].transform.FindChild ("Canvas/Text").gameObject.SetActive (false);
			var bubble = skins [i].transform.FindChild("Bubble");
			if (bubble != null) {
				bubble.gameObject.SetActive(false);
			}
		}
		distance = new float[skins.Count];
		centerWorld = Camera.main.ViewportToWorldPoint (new Vector2 (0.5f, 0.5f));
		FocusLastChar ();
		UnlockOnEnable ();
		ShowLockedStatus (skins [GetCenteredSkinNumber ()]);
		Singleton<LevelManager>.Instance.HideEnemies ();
		var textToShow = skins [GetCenteredSkinNumber()].transform.FindChild("Canvas/Text").gameObject;
		if (textToShow != null) {
			textToShow.SetActive(true);
		}
		var bubbleToShow = skins [GetCenteredSkinNumber()].transform.FindChild("Bubble");
		if (bubbleToShow != null) {
			bubbleToShow.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Resets local x to 0, then shifts by skin 0's x minus the saved skin's x; for example, skin 0
	/// at 0 and the saved skin at 6 shifts by -6.
	/// </summary>
	void FocusLastChar() {
		if (Singleton <GameController>.Instance.selectedSkin > -1) {
			characterUI.transform.localPosition = new Vector3(0, characterUI.transform.localPosition.y, characterUI.transform.localPosition.z);
			var offsetX = (skins [0].transform.position.x - skins [Singleton <GameController>.Instance.selectedSkin].transform.position.x);
			characterUI.transform.position += new Vector3 (offsetX, 0, 0);
		}
	}

	public void UnlockOnEnable() {
		// The stored value is '|'-separated ids; for example, "1|4" unlocks the skins with id 1
		// and 4, and each match also refreshes the buttons.
		string unlocked = PlayerPrefs.GetString ("Unlocked");
		if (unlocked != string.Empty) {
			string[] skins_strArr = unlocked.Split ('|');
			for (int i = 0; i < skins_strArr.Length; i++) {
				int id = int.Parse (skins_strArr [i]);
				foreach (Player_UI item in skins) {
					if (item.id == id) {
						item.unlocked = true;
						ShowLockedStatus (item);
					}
				}
			}
		}
	}

	public void SaveCenteredSkin() {
		// Saves the list index, not the skin id.
		Singleton <GameController>.Instance.SetSelectedSkin (GetCenteredSkinNumber ());
	}

	void OnDisable() {
		// Undoes the HideEnemies call made in OnEnable.
		Singleton<LevelManager>.Instance.ShowEnemies ();
		if (background != null) {
			background.SetActive (false);
		}
		characterUI.SetActive(false);
	}
	void LerpGameObject(float position) {
		// Each call moves x the fraction deltaTime*25 of the way to position.
		var x = Mathf.Lerp (characterUI.transform.position.x, position, Time.deltaTime*25);
		Vector3 temp = new Vector3 (x, characterUI.transform.position.y, characterUI.transform.position.z);
		characterUI.transform.position = temp;
	}

	void ShowLockedStatus(Player_UI player_UI) {
		if(!player_UI.unlocked) {
			priceUnlock.text = GetPriceForSkin (player_UI.id).ToString();
			// These two named skins show the cash icon with the same price text; all others show
			// the burger icon.
			if(player_UI.name == "Dog_UI" || player_UI.name == "charSkin_10") {
				unlockIconCash.SetActive (true);
				priceUnlockCash.text = priceUnlock.text;
			} else {
				unlockIcon.SetActive (true);
			}
			unlockButton.SetActive (true);
			chooseButton.SetActive (false);
		} else if (player_UI.unlocked) {
			unlockIcon.SetActive(false);
			unlockIconCash.SetActive(false);
			unlockButton.SetActive (false);
			chooseButton.SetActive(true);
		}
		backButton.SetActive (true);
	}
		
	/// <summary>
	/// "UnlockPrice" holds id:price pairs split by '|'; for example, "3:80|5:120" gives 120 for
	/// skin 5, and a later duplicate wins. Without that pref, only the two named skins get
	/// GameSettings prices, and anything still -1 falls back to GetDefaultPrice.
	/// </summary>
	float GetPriceForSkin(int skinID) {
		float price = -1;
		string unlockPriceStr = PlayerPrefs.GetString ("UnlockPrice");
		if (unlockPriceStr != string.Empty) {
			string[] skin_income = unlockPriceStr.Split ('|');
			for (int i = 0; i < skin_income.Length; i++) {
				string[] tmp = skin_income [i].Split (':');
				int id = int.Parse(tmp[0]);
				if (id == skinID) {
					price = int.Parse(tmp[1]);
				}
			}
		} else {
			if (skins [skinID].name == "charSkin_10") {
				price = Singleton <GameSettings>.Instance.skin_special_Price;
			} else if (skins [skinID].name == "Dog_UI") {
				price = Singleton <GameSettings>.Instance.dogPrice;
			}
		}
		if (price == -1) {
			price = GetDefaultPrice (skinID);
		}
		return price;
	}

	/// <summary>
	/// Ids 1 to 3 cost 50, 4 to 6 cost 75, 7 costs 100, 8 and 9 cost 150, and all others cost 50.
	/// </summary>
	int GetDefaultPrice(int id) {
		int skinPrice = -1;
		switch (id) {
		case 1:
			skinPrice = 50;
			break;
		case 2:
			skinPrice = 50;
			break;
		case 3:
			skinPrice = 50;
			break;
		case 4:
			skinPrice = 75;
			break;
		case 5:
			skinPrice = 75;
			break;
		case 6:
			skinPrice = 75;
			break;
		case 7:
			skinPrice = 100;
			break;
		case 8:
			skinPrice = 150;
			break;
		case 9:
			skinPrice = 150;
			break;
		default:
			skinPrice = 50;
			break;
		}
		return skinPrice;
	}

	public void HideDog_UI() {
		// Removing the dog shifts every later skin down one index.
		if (skins.Contains (dog_UI)) {
			skins.Remove (dog_UI);
		}
		characterUI.transform.FindChild ("Dog_UI").gameObject.SetActive (false);
		unlockIcon.SetActive (false);	
		unlockIconCash.SetActive (false);
		unlockButton.gameObject.SetActive (false);
		for (int i = 0; i < characterUI.transform.childCount; i++) {
			Transform skin = characterUI.transform.GetChild (i);
			Transform dogCompanion = skin.FindChild ("DogCompanion");
			if (dogCompanion != null) {
				dogCompanion.gameObject.SetActive (true);
			}
		}
		// Re-runs release handling so the strip eases onto the nearest remaining skin.
		OnMouseRelease ();
	}
}
