/*
 * Builds the objects of the two scenes the host registers, Splash and Game, through small helpers
 * that make a named object, add a component and hand it back for wiring. Engine.Load runs these
 * builders with its building counter raised, so no Awake, OnEnable or Start runs while fields are
 * still being set; the scripts wake only once the whole scene stands, which is why a field may be
 * wired after the component holding it was added. Many objects start inactive and are shown later
 * by the scripts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Builds the scenes as the Unity editor laid them out: the objects the scripts look up by name,
// and the fields the inspector wires. Sizes and places are the host's own.
public static class Scenes
{
	/// <summary>
	/// The parent is set before the local position, so x, y and z are relative to the parent;
	/// SetActive comes last and, during a build, wakes nothing.
	/// </summary>
	static GameObject Obj (string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var go = new GameObject (name);
		go.transform.SetParent (parent);
		go.transform.localPosition = new Vector3 (x, y, z);
		go.SetActive (active);
		return go;
	}

	static T Add<T> (GameObject go) where T : Component { return go.AddComponent<T> (); }

	static Text Label (string name, Transform parent, string text = "", bool active = true)
	{
		Text label = Add<Text> (Obj (name, parent, active: active));
		label.text = text;
		return label;
	}

	/// <summary>
	/// wire receives the new object, adds the script that handles the click there and returns the
	/// method the Button will call.
	/// </summary>
	static GameObject Btn (Transform parent, string name, Func<GameObject, UnityAction> wire, bool active = true)
	{
		GameObject go = Obj (name, parent, active: active);
		Add<Button> (go).onClick.AddListener (wire (go));
		return go;
	}

	static AudioSource Sound (string name, Transform parent, bool loop = false)
	{
		AudioSource sound = Add<AudioSource> (Obj (name, parent));
		sound.loop = loop;
		return sound;
	}

	/// <summary>
	/// The offset is measured from the object's position: size 0.8 by 1.5 with offset 0.75 spans
	/// from the feet up to 1.5 units.
	/// </summary>
	static BoxCollider2D Box (GameObject go, float width, float height, float xOffset, float yOffset)
	{
		BoxCollider2D box = Add<BoxCollider2D> (go);
		box.size = new Vector2 (width, height);
		box.offset = new Vector2 (xOffset, yOffset);
		return box;
	}

	/// <summary>
	/// Two inactive children, Effect1 and Effect2, given alike to players, enemies and power-ups.
	/// </summary>
	static List<GameObject> Effects (Transform parent)
	{
		return new List<GameObject> { Obj ("Effect1", parent, active: false), Obj ("Effect2", parent, active: false) };
	}

	public static void Splash ()
	{
		// The MainCamera tag is what Camera.main looks for; z -10 puts the camera in front of the
		// scene.
		Add<Camera> (Obj ("Main Camera", null, 0, 0, -10)).gameObject.tag = "MainCamera";
		SplashScreen splash = Add<SplashScreen> (Obj ("SplashScreen"));
		GameObject customer = Obj ("SplashCustomer", active: false);
		SplashCustomer splashCustomer = Add<SplashCustomer> (customer);
		Add<AudioSource> (customer);
		GameObject logo = Obj ("Logo", customer.transform);
		LogoAnimationScript logoAnimation = Add<LogoAnimationScript> (logo);
		Animator logoAnimator = Add<Animator> (logo);
		// The logo animator starts disabled and holds two events, ShowText at 1.0 and
		// OnAnimationEnd at 2.5.
		logoAnimator.enabled = false;
		logoAnimator.events.Add ((1.0f, "ShowText"));
		logoAnimator.events.Add ((2.5f, "OnAnimationEnd"));
		logoAnimation.splashCustomer = splashCustomer;
		logoAnimation.copyrightText = Label ("Copyright", customer.transform, "(c) Burger Jump", false);
		logoAnimation.backgroundPanel = Obj ("Background", customer.transform, active: false);
		splashCustomer.splashScreen = splash;
		splashCustomer.logoAnimation = logoAnimation;
		// Both splash objects, the customer one and this studio one, start inactive, and
		// SplashScreen holds both.
		GameObject studio = Obj ("SplashCalvivan", active: false);
		Add<SplashCalvivan> (studio).splashScreen = splash;
		Add<MeshRenderer> (studio).enabled = false;
		Add<AudioSource> (studio);
		Add<Animator> (studio).enabled = false;
		splash.splashScreenCustomer = customer;
		splash.splashScreenCalvivan = studio;
	}

	public static void Game ()
	{
		GameObject cameraObject = Obj ("tk2dCamera", null, 0, 0, -10);
		cameraObject.tag = "MainCamera";
		// Half-height 6.4 gives a view 12.8 units tall; on the host's 720 by 1280 screen that is
		// 12.8 × 720 / 1280 = 7.2 units wide, the width every floor's sprite bounds get.
		Add<Camera> (cameraObject).orthographicSize = 6.4f;
		Add<tk2dCamera> (cameraObject);
		CameraMove cameraMove = Add<CameraMove> (cameraObject);
		Obj ("charSelectShade", cameraObject.transform, active: false);
		Add<GameController> (Obj ("GameController"));

		Transform canvas = Obj ("Canvas").transform;
		Transform menu = Obj ("MainMenuPanel", canvas).transform;
		Label ("hiscore", menu, "Hi Score");
		Btn (menu, "TapToPlay", go => Add<TapToPlayCharSelect> (go).TapToPlay);
		Btn (menu, "Skins", go => Add<SkinSelectionButton> (go).OnClick);
		Btn (menu, "Shop", go => Add<BurgerShopButton> (go).OpenBurgerShop);
		Btn (menu, "LeaderBoard", go => Add<LeaderBoardButton> (go).OnClick);
		Btn (menu, "RateUs", go => Add<RateUsButton> (go).OnClick);
		Btn (menu, "Share", go => Add<ShareButton> (go).OnClick);
		Btn (menu, "Help", go => Add<QuestionButton> (go).OnClick);

		Transform inGame = Obj ("InGameUI", canvas).transform;
		Btn (inGame, "SettingsButton", go => Add<SettingsButton> (go).OnClick);
		// ShopPanel is itself a button opening the shop and also the parent of the burger counter
		// label.
		GameObject shopPanel = Btn (inGame, "ShopPanel", go => Add<BurgerShopButton> (go).OpenBurgerShop);
		Add<UIFontBurgerCounter> (Label ("Counter", shopPanel.transform).gameObject);

		// SettingsPanel starts hidden, and its controls sit one level further down, under
		// T-Shirt_Android.
		Transform tShirt = Obj ("T-Shirt_Android", Obj ("SettingsPanel", canvas, active: false).transform).transform;
		GameObject checkbox = Btn (Obj ("CheckBox_sfx", tShirt).transform, "checkbox", go => Add<CheckBoxButton> (go).OnClick);
		// The checkbox's two look objects are wired after Btn returns, since the wire function
		// yields only the click method.
		checkbox.GetComponent<CheckBoxButton> ().box_empty = Obj ("empty", checkbox.transform);
		checkbox.GetComponent<CheckBoxButton> ().box_checked = Obj ("checked", checkbox.transform);
		Btn (tShirt, "Back", go => Add<BackButton> (go).OnClick);
		Btn (tShirt, "Contact", go => Add<ContactDevelopersButton> (go).OnClick);
		Btn (tShirt, "Restore", go => Add<RestoreButton> (go).OnClick);

		GameObject burgerShop = Obj ("BurgerShopPanel", canvas, active: false);
		Transform shop = Obj ("Shop", burgerShop.transform).transform;
		Transform goods = Obj ("GoodsPanel", shop).transform;
		Btn (goods, "NoAds", go => Add<BurgerShopNoAds> (go).OnClick);
		// All four packs get the same component with no field set, so the object name alone tells
		// them apart.
		foreach (string pack in new[] { "iap.burger.099", "iap.burger.199", "iap.burger.499", "iap.burger.999" })
			Btn (goods, pack, go => Add<BurgerShopPurchase> (go).OnClick);
		Btn (shop, "Close", go => Add<BurgerShopButton> (go).CloseBurgerShop);

		Btn (Obj ("HelpPanel", canvas, active: false).transform, "Close", go => Add<CloseHelpPanel> (go).OnCLick);

		// CharSelect_UI is a root object outside the Canvas; the skins and their background start
		// hidden.
		Transform charSelectUI = Obj ("CharSelect_UI").transform;
		GameObject skins = Obj ("skins", charSelectUI, active: false);
		GameObject charSelect = Obj ("CharSelectPanel", canvas, active: false);
		CharSelectionPanel selection = Add<CharSelectionPanel> (charSelect);
		selection.characterUI = skins;
		selection.background = Obj ("background", charSelectUI, active: false);
		selection.unlockIcon = Obj ("UnlockIcon", charSelect.transform, active: false);
		// The unlock icon's animator starts disabled with one event, OnAnimationEnd at 0.5.
		Animator shake = Add<Animator> (selection.unlockIcon);
		shake.enabled = false;
		shake.events.Add ((0.5f, "OnAnimationEnd"));
		Add<UnlockIcon> (selection.unlockIcon);
		selection.priceUnlock = Label ("PriceText", selection.unlockIcon.transform);
		selection.unlockIconCash = Obj ("UnlockIconCash", charSelect.transform, active: false);
		// The cash price Text sits on UnlockIconCash itself, while the burger price is a child
		// label of UnlockIcon.
		selection.priceUnlockCash = Add<Text> (selection.unlockIconCash);
		selection.unlockButton = Btn (charSelect.transform, "Unlock", go => Add<PurchaseButton> (go).OnClick, false);
		selection.unlockButton.GetComponent<PurchaseButton> ().selectionPanel = selection;
		selection.chooseButton = Btn (charSelect.transform, "Choose", go => Add<TapToPlayCharSelect> (go).Choose, false);
		selection.backButton = Btn (charSelect.transform, "Back", go => Add<BackFromSelectChar> (go).OnClick, false);
		selection.backButton.GetComponent<BackFromSelectChar> ().charSelectionPanel = selection;
		// Twelve entries, ids 0 to 11, spaced 3.62 apart along x, so id 5 sits at x 18.1; id 11 is
		// the dog, and ids 10 and 11 are priced in cash, the rest in burgers.
		for (int id = 0; id <= 11; id++) {
			GameObject skin = Obj (id == 11 ? "Dog_UI" : "charSkin_" + id, skins.transform, 3.62f * id);
			Player_UI skinUI = Add<Player_UI> (skin);
			skinUI.id = id;
			skinUI.priceType = id >= 10 ? Player_UI.PRICETYPE.cash : Player_UI.PRICETYPE.burgers;
			Label ("Text", Obj ("Canvas", skin.transform).transform, id == 11 ? "Doggy" : "Skin " + id);
			Obj ("DogCompanion", skin.transform, active: false);
			if (id == 11) selection.dog_UI = skinUI;
		}

		GameObject gameOver = Obj ("GameOverPanel", canvas, active: false);
		GameOverPanel gameOverPanel = Add<GameOverPanel> (gameOver);
		gameOverPanel.gameOverHiscore = Label ("YourScore", gameOver.transform);
		gameOverPanel.hiscoreValue = Label ("Score", gameOver.transform);
		Btn (gameOver.transform, "Next", go => Add<NextButton> (go).OnClick);
		// TempRestart lives on the panel, and the Restart button's listener calls that one
		// instance instead of adding a script to the button.
		TempRestart restart = Add<TempRestart> (gameOver);
		Btn (gameOver.transform, "TempRestart", go => restart.Restart);

		GameObject levelReached = Obj ("LevelReached", canvas);
		LevelReachedUI levelReachedUI = Add<LevelReachedUI> (levelReached);
		levelReachedUI.anim = Add<Animator> (levelReached);
		levelReachedUI.levelReachedText = Label ("Text", levelReached.transform);
		Add<UIFontLevelReached> (levelReachedUI.levelReachedText.gameObject);

		GameObject tutorial = Btn (canvas, "Tutorial", go => Add<TutorialButton> (go).OnClick, false);
		tutorial.GetComponent<TutorialButton> ().parentObject = tutorial;

		Transform playerSkins = Obj ("PlayerSkins").transform;
		// Eleven player skins, ids 0 to 10, go under PlayerSkins and start inactive, because
		// PlayerObj activates only objects without a parent.
		for (int id = 0; id <= 10; id++)
			PlayerObj (id.ToString (), playerSkins, cameraMove, true);
		// The dog is a root object, so it starts active, has no shield counter and waits at y
		// -100, far below the view.
		PlayerObj ("Dog", null, cameraMove, false).transform.localPosition = new Vector3 (0, -100, -1);

		Transform levels = Obj ("Levels").transform;
		for (int n = 1; n <= 3; n++)
			LevelObj ("Level" + n, levels);

		// The two power-ups wait at y -200, far below a camera that starts at y 0.
		Transform powerUps = Obj ("PowerUps", null, 0, -200).transform;
		PowerUp ("burger", "burger", Powerup.POWERUP_TYPE.burger, powerUps);
		PowerUp ("Invulnerability", "shield", Powerup.POWERUP_TYPE.shield, powerUps);

		Transform audio = Obj ("Audio").transform;
		Transform ambient = Obj ("Ambient", audio).transform;
		// The two ambient sounds and MenuTheme loop; the five placed directly under Audio play
		// once.
		Sound ("GameTheme", ambient, true);
		Sound ("AreaSound", ambient, true);
		foreach (string name in new[] { "BurgerEaten", "GameOver", "GoDoggyGo", "KillEnemy", "ShieldPickUp" })
			Sound (name, audio);
		Sound ("MenuTheme", audio, true);

		GameObject goDoggyGo = Obj ("GoDoggyGo", null, 0, -300);
		Add<GoDoggyGo> (goDoggyGo);
		Animator doggyAnimation = Add<Animator> (goDoggyGo);
		doggyAnimation.enabled = false;
		// GoDoggyGo waits at y -300 with a disabled animator whose only event is OnAnimationEnd at
		// 0.15.
		doggyAnimation.events.Add ((0.15f, "OnAnimationEnd"));
		Add<SpriteRenderer> (goDoggyGo);

		Transform building = Obj ("MainBuilding", null, 0, 0, 500).transform;
		for (int t = 0; t < 3; t++) {
			// Tile t stands at t × 6.4 − 6.4, so at -6.4, 0 and 6.4; CameraMove takes the 6.4 gap
			// from the first two tiles and lifts a tile that falls below the view by 3 × 6.4 =
			// 19.2.
			GameObject tile = Obj ("Tile" + t, building, 0, t * 6.4f - 6.4f);
			MidBuildingTileController tiles = Add<MidBuildingTileController> (tile);
			for (int f = 0; f < 2; f++) {
				// Two floors per tile, at local y 0 and 3.2, each holding twenty decal objects for
				// MidBuildingTileController.
				Transform floor = Obj ("Floor" + f, tile.transform, 0, f * 3.2f).transform;
				for (int d = 0; d < 20; d++)
					Obj ("Decal" + d, floor);
				tiles.floors.Add (floor);
			}
			// Only the first tile gets a horse, hidden and with its eye cover off, reached through
			// the tile's HorseController.
			if (t == 0) {
				GameObject horse = Obj ("Horse", tile.transform, 2, 1, 0, false);
				HorseObject horseObject = Add<HorseObject> (horse);
				horseObject.eyeCover = Obj ("EyeCover", horse.transform, active: false);
				Add<HorseController> (tile).horseObject = horseObject;
			}
			cameraMove.mainBuildingTiles.Add (tile);
		}

		cameraMove.charSelect_UI = skins;
		cameraMove.selectionPanel = selection;
		cameraMove.burgerShopPanel = burgerShop;
	}

	/// <summary>
	/// A player gets the 0.8 by 1.5 box standing on its feet, an inactive shield bubble at chest
	/// height with a translucent sprite (alpha 0.2) and a looping sound, Greeting and Death sounds
	/// under AudioSources, and two effects.
	/// </summary>
	static Player PlayerObj (string name, Transform parent, CameraMove cameraMove, bool withCounter)
	{
		GameObject go = Obj (name, parent, 0, 0, -1, parent == null);
		Player player = Add<Player> (go);
		player.cameraMove = cameraMove;
		Add<Animator> (go);
		Add<MeshRenderer> (go);
		Add<AudioSource> (go);
		Box (go, 0.8f, 1.5f, 0, 0.75f);
		GameObject bubble = Obj ("ShieldBubble", go.transform, 0, 0.75f, 0, false);
		player.shieldBubble = Add<PlayerShield> (bubble);
		Add<tk2dSprite> (bubble).color = new Color (1, 1, 1, 0.2f);
		Add<AudioSource> (bubble).loop = true;
		if (withCounter) {
			// The shield counter floats 2 units above the feet, with five glow spheres at x -0.6,
			// -0.3, 0, 0.3 and 0.6.
			GameObject counter = Obj ("ShieldCounter", go.transform, 0, 2);
			player.shieldCounter = Add<ShieldCounter> (counter);
			player.shieldCounter.player = player;
			player.shieldCounter.allGlows = new List<GameObject> ();
			for (int i = 0; i < 5; i++) {
				GameObject glow = Obj ("Glow" + i, counter.transform, i * 0.3f - 0.6f, 0, 0, false);
				Add<GlowlingSphere> (glow);
				Add<tk2dSprite> (glow);
			}
		}
		Transform audioSources = Obj ("AudioSources", go.transform).transform;
		Sound ("Greeting", audioSources);
		Sound ("Death", audioSources);
		player.audioSources = audioSources;
		player.effects = Effects (go.transform);
		return player;
	}

	/// <summary>
	/// Each floor is a 7.2 by 0.2 sprite that FlipperHorizontal can turn, with an EnemyController
	/// holding one enemy of each kind and a laser, five decorations, and a Canvas/Text label that
	/// Host.Show prints as the floor's number.
	/// </summary>
	static void LevelObj (string name, Transform levels)
	{
		GameObject go = Obj (name, levels);
		Level level = Add<Level> (go);
		Add<tk2dSprite> (go).bounds = new Bounds { size = new Vector3 (7.2f, 0.2f, 0) };
		Add<FlipperHorizontal> (go);
		GameObject controller = Obj ("EnemyController", go.transform);
		level.enemyController = Add<EnemyController> (controller);
		// runDirection gets 2 for Chef, 1.5 for Fat, 3 for Pizzan and 4 for CoolCop.
		EnemyObj (Enemy.ENEMY_TYPE.Chef, 2f, controller.transform);
		EnemyObj (Enemy.ENEMY_TYPE.Fat, 1.5f, controller.transform);
		EnemyObj (Enemy.ENEMY_TYPE.Pizzan, 3f, controller.transform);
		EnemyObj (Enemy.ENEMY_TYPE.CoolCop, 4f, controller.transform);
		// The fifth enemy, of type Other and with no run speed, becomes the laser: its body box
		// shrinks to 0.2 square at x -3.9, 0.3 beyond the floor's half-width of 3.6.
		GameObject laserObject = EnemyObj (Enemy.ENEMY_TYPE.Other, 0f, controller.transform);
		laserObject.name = "Laser";
		laserObject.GetComponent<BoxCollider2D> ().offset = new Vector2 (-3.9f, 0.75f);
		laserObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.2f, 0.2f);
		Laser laser = Add<Laser> (laserObject);
		laser.laserSpriteLeft = Add<SpriteRenderer> (Obj ("LaserLeft", laserObject.transform, -3.5f, 0.75f));
		laser.laserSpriteRight = Add<SpriteRenderer> (Obj ("LaserRight", laserObject.transform, 3.5f, 0.75f));
		// Both emitters start red with zero alpha; the beam starts inactive, tagged Enemy, with a
		// 7 by 0.2 box across the floor.
		laser.laserSpriteLeft.color = laser.laserSpriteRight.color = new Color (1, 0, 0, 0);
		laser.laserBeam = Obj ("LaserBeam", laserObject.transform, 0, 0.75f, 0, false);
		laser.laserBeam.tag = "Enemy";
		Box (laser.laserBeam, 7f, 0.2f, 0, 0);
		level.decoration = Obj ("decoration", go.transform).transform;
		for (int d = 1; d <= 5; d++)
			Obj ("Front", Obj ("Decoration" + d, level.decoration).transform, 0, 0, 200);
		Label ("Text", Obj ("Canvas", go.transform).transform);
	}

	/// <summary>
	/// Enemies start inactive, tagged Enemy and named after their type, such as Chef, with the same
	/// box as a player.
	/// </summary>
	static GameObject EnemyObj (Enemy.ENEMY_TYPE type, float speed, Transform controller)
	{
		GameObject go = Obj (type.ToString (), controller, active: false);
		go.tag = "Enemy";
		Enemy enemy = Add<Enemy> (go);
		enemy.enemy_Type = type;
		enemy.runDirection = speed;
		Add<EnemyEffect> (go).effects = Effects (go.transform);
		Add<MeshRenderer> (go);
		Box (go, 0.8f, 1.5f, 0, 0.75f);
		Add<AudioSource> (go);
		return go;
	}

	/// <summary>
	/// The trigger box sits on a grandchild named after the model, burger or shield, under the
	/// model object, not on the Powerup object itself.
	/// </summary>
	static void PowerUp (string name, string model, Powerup.POWERUP_TYPE type, Transform parent)
	{
		GameObject go = Obj (name, parent);
		Powerup powerup = Add<Powerup> (go);
		powerup.powerUpType = type;
		powerup.powerUp = Obj ("model", go.transform);
		Box (Obj (model, powerup.powerUp.transform), 0.6f, 0.6f, 0, 0);
		powerup.effects = Effects (go.transform);
	}
}
