/*
 * A singleton that finds the canvas panels by path in Init, which must run before any Show or Hide
 * call, and switches those panels on and off. Every currentState change records the prior state,
 * so HideSettingsPanel, HideBurgerShop and HideSkinSelectionPanel return to the screen underneath.
 * Settings and the shop pause the game while open and unpause it on hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GUIController : Singleton<GUIController> {

	/// <summary>
	/// empty is set when the main menu is hidden.
	/// </summary>
	public enum STATE { settings, shop, skinSelection, mainMenu, empty };

	private Text hiscoreText;
	private Text burgersCollectedText;

	private GameObject mainMenuPanel;
	private GameObject settingsPanel;
	private SettingsButton settingsButton;
	private GameObject selectSkinPanel;
	private GameObject shadeCharSelectPanel;
	private GameObject burgerShopUI;
	private GameObject helpPanel;
	private GameObject gameoverPanel;
	private GameObject ingameUI;
	private GameObject levelReachedUI;

	List<GameObject> enemiesToBeHidden = new List<GameObject>();

	/// <summary>
	/// Serialized so it shows in the inspector.
	/// </summary>
	[SerializeField]
	STATE _state = STATE.empty;
	/// <summary>
	/// Only one step of history is kept; each state change overwrites it.
	/// </summary>
	STATE previousState;

	public STATE currentState {
		get { return _state; }
		private set { 
			previousState = _state;
			_state = value;
		}
	}

	public void Init () {
		// Both fields end as mainMenu, since the setter runs first and previousState is then
		// assigned the same value.
		previousState = currentState = STATE.mainMenu;

		// FindChild under the canvas reaches inactive panels, which GameObject.Find does not
		// return.
		settingsPanel = GameObject.Find ("/Canvas").transform.FindChild ("SettingsPanel").gameObject;
		settingsButton = GameObject.Find ("/Canvas/InGameUI/SettingsButton").GetComponent <SettingsButton> ();
		mainMenuPanel = GameObject.Find ("/Canvas").transform.FindChild ("MainMenuPanel").gameObject;
		selectSkinPanel = GameObject.Find ("/Canvas").transform.FindChild ("CharSelectPanel").gameObject;
		// The shade is a child of the main camera, not of the canvas.
		shadeCharSelectPanel = Camera.main.transform.FindChild ("charSelectShade").gameObject;
		burgerShopUI = GameObject.Find ("/Canvas").transform.FindChild ("BurgerShopPanel").gameObject;
		helpPanel = GameObject.Find ("/Canvas").transform.FindChild ("HelpPanel").gameObject;
		hiscoreText = GameObject.Find ("/Canvas").transform.FindChild ("MainMenuPanel/hiscore").GetComponent <Text> ();
		burgersCollectedText = GameObject.Find ("/Canvas").transform.FindChild ("InGameUI/ShopPanel/Counter").GetComponent <Text> ();
		ingameUI = GameObject.Find ("/Canvas").transform.FindChild ("InGameUI").gameObject;
		gameoverPanel = GameObject.Find ("/Canvas").transform.FindChild ("GameOverPanel").gameObject;
		levelReachedUI = GameObject.Find ("/Canvas").transform.FindChild ("LevelReached").gameObject;
		CharSelectionPanel charSelection = selectSkinPanel.GetComponent <CharSelectionPanel> ();
		// Skins are collected only once, in child order, so HideDog_UI below can then remove the
		// dog from that list.
		if (charSelection.skins.Count == 0) {
			for (int i = 0; i < charSelection.characterUI.transform.childCount; i++) {
				charSelection.skins.Add (charSelection.characterUI.transform.GetChild (i).GetComponent <Player_UI> ());
			}
		}
		if (Singleton<GameController>.Instance.isDogPurchased) {
			selectSkinPanel.GetComponent <CharSelectionPanel> ().HideDog_UI();
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	///Settings Panel
	public void ShowSettingsPanel() {
		// Set first so previousState captures the screen being covered.
		currentState = STATE.settings;
		Singleton <GameController>.Instance.Pause (true);
		settingsPanel.SetActive (true);
		// All children are hidden, and then only the one named by GameController.tShirt_name is
		// shown.
		for (int i = 0; i < settingsPanel.transform.childCount; i++) {
			settingsPanel.transform.GetChild (i).gameObject.SetActive (false);
		}
		settingsPanel.transform.
			FindChild (GameController.tShirt_name).gameObject.SetActive (true);
		settingsButton.gameObject.SetActive (false);
		if (previousState == STATE.skinSelection) {
		} else if (previousState == STATE.mainMenu) {
			mainMenuPanel.SetActive (false);
		}
	}

	public void HideSettingsPanel() {
		// Read before the setter overwrites previousState.
		var temp = previousState; 
		currentState = temp;
		settingsPanel.SetActive (false);
		settingsButton.gameObject.SetActive (true);
		if (temp == STATE.mainMenu) {
			mainMenuPanel.SetActive (true);
		} else if (temp == STATE.skinSelection) {
			// Returning to skin selection reactivates its panel and shade.
			shadeCharSelectPanel.SetActive (true);
			GameObject.Find ("/Canvas").transform.FindChild ("CharSelectPanel").gameObject.SetActive(true);
		}
		Singleton <GameController>.Instance.Pause (false);
	}

	///Main menu panel
	public void HideMainMenu() {
		currentState = STATE.empty;
		mainMenuPanel.SetActive (false);
	}

	///Burger Shop
	public void ShowBurgerShop() {
		currentState = STATE.shop;
		Debug.Log ("ShowBurgerShop previousState: " + previousState);
		Singleton <GameController>.Instance.Pause (true);
		burgerShopUI.SetActive (true);
		// The shop panel is passed to Store's no-ads purchase check.
		Singleton <Store>.Instance.CheckNoAdsPurchased(burgerShopUI);
	}

	public void HideBurgerShop() {
		Debug.Log ("HIDE previousState: " + previousState);
		currentState = previousState;
		Debug.Log ("HIDE currentState: " + currentState);
		burgerShopUI.SetActive (false);
		Singleton <GameController>.Instance.Pause (false);
	}

	///Help
	public void ShowHelpPanel() {
		helpPanel.SetActive (true);
	}

	public void HideHelpPanel() {
		helpPanel.SetActive (false);
	}

	///Select Character Panel
	public void SelectChar() {
		// The centered skin is saved before deactivation, which fires the panel's OnDisable.
		selectSkinPanel.GetComponent <CharSelectionPanel> ().SaveCenteredSkin ();
		selectSkinPanel.SetActive (false);
		shadeCharSelectPanel.SetActive (false);
		Singleton <GameController>.Instance.StartGame();
	}

	public void ShowSkinSelectionPanel() {
		currentState = STATE.skinSelection;
		mainMenuPanel.SetActive (false);
		selectSkinPanel.SetActive (true);
		shadeCharSelectPanel.SetActive (true);
		// Hides the active enemies under EnemyController in the first five levels and records
		// them, so HideSkinSelectionPanel reactivates exactly those and clears the list.
		for (int i = 0; i < 5; i++) {
			GameObject parent = Singleton<LevelManager>.Instance.levels [i].transform
					.FindChild ("EnemyController").gameObject;
			for (int j = 0; j < parent.transform.childCount; j++) {
				if (parent.transform.GetChild (j).gameObject.activeSelf) {
					parent.transform.GetChild (j).gameObject.SetActive (false);
					enemiesToBeHidden.Add (parent.transform.GetChild (j).gameObject);
				}
			}
		}
	}

	public void HideSkinSelectionPanel() {
		for (int i = 0; i < enemiesToBeHidden.Count; i++) {
			enemiesToBeHidden[i].SetActive (true);
		}
		enemiesToBeHidden.Clear();
		var temp = previousState;
		currentState = temp;
		selectSkinPanel.SetActive (false);
		shadeCharSelectPanel.SetActive (false);
		mainMenuPanel.SetActive (true);
		Singleton <GameController>.Instance.Pause (false);
	}

	///Hi-score
	public void ShowHiScore() {
		int hiscore = PlayerPrefs.GetInt ("HiScore");
		// A stored score of 0, which is also GetInt's result when the key is missing, hides the
		// text; a negative value leaves it unchanged.
		if (hiscore > 0) {
			hiscoreText.text = "Hi Score " + hiscore;
		} else if (hiscore == 0) {
			hiscoreText.gameObject.SetActive (false);
		}
	}

	public void ShowCollectedBurgers() {
		// Zero coins shows an empty counter rather than 0.
		if (Singleton <GameDB>.Instance.GetCurrentCoins () != 0) {
			burgersCollectedText.text = Singleton <GameDB>.Instance.GetCurrentCoins ().ToString ();
		} else {
			burgersCollectedText.text = string.Empty;	
		}
	}

	public GameObject GetGameOverPanel() {
		return gameoverPanel;
	}

	public GameObject GetInGameUI() {
		return ingameUI;
	}

	public GameObject GetLevelReachedUI() {
		return levelReachedUI;
	}
}
