/*
 * Plays the Splash and Game scenes frame by frame through Play and checks what the game does:
 * splash timing, the menu state built from saved prefs, the tutorial, running and jumping between
 * floors, enemy placement, deaths, pickups, the bought dog, restarts and the background building.
 * Each test begins with Play.Start or Play.Playing, which reset the engine, the billing and
 * leaderboard stubs and the prefs, and seed UnityEngine.Random with 1. Host commands are sent as
 * strings ("frames N", "click path", "press x y", "move x y", "release"), and Do returns the
 * console text printed while they run. That log is searched for stub and vibration messages. Scene
 * objects, found by path, and the game's singletons hold the rest of the expected state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameplayTests
{
	[Fact]
	public void SplashShowsTheCustomerLogoThenTheStudioLogoThenLoadsTheGame ()
	{
		Play.Start ("Splash");
		Play.Do ("frames 1");
		Assert.True (Play.Sounding ("/SplashCustomer"));
		Assert.False (Play.Shown ("/SplashCustomer/Copyright"));
		Play.Do ("frames 70");
		Assert.True (Play.Shown ("/SplashCustomer/Copyright"));
		Play.Do ("frames 90");
		Assert.False (Play.Shown ("/SplashCustomer"));
		Assert.True (Play.Sounding ("/SplashCalvivan"));
		Assert.True (Play.Get<MeshRenderer> ("/SplashCalvivan").enabled);
		Play.Do ("frames 110");
		Assert.Equal ("Splash", SceneManager.GetActiveScene ().name);
		Play.Do ("frames 10");
		Assert.Equal ("Game", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void GameStartsAtTheMenuWithTheSavedStateAndTheFloorsBuilt ()
	{
		// These prefs are written after Play.Start has emptied them and before the scene starts,
		// so the menu must read them on start: hi score 7, 12 burgers, and the leaderboard flag at
		// 1, with which the start-up log is expected to include the Google Play sign-in.
		Play.Start ("Game", () => {
			PlayerPrefs.SetInt ("HiScore", 7);
			PlayerPrefs.SetInt ("BurgersCollected", 12);
			PlayerPrefs.SetInt ("IsLeaderboardLoggedIn", 1);
		});
		// Two frames cover start-up. The returned log holds what the ad and billing stubs print,
		// so these checks show that the banner, the doggy product and the billing connection were
		// all requested.
		string log = Play.Do ("frames 2");
		Assert.Contains ("Ads: banner shown", log);
		Assert.Contains ("Billing: product added iap.doggy", log);
		Assert.Contains ("Billing: connecting", log);
		Assert.Contains ("Google Play: signing in", log);
		Assert.Equal ("Hi Score 7", Play.Text ("/Canvas/MainMenuPanel/hiscore"));
		Assert.Equal ("12", Play.Text ("/Canvas/InGameUI/ShopPanel/Counter"));
		Assert.Equal (50, Play.Get<UnityEngine.UI.Text> ("/Canvas/InGameUI/ShopPanel/Counter").fontSize);
		Assert.True (Play.Sounding ("/Audio/MenuTheme"));
		Assert.False (Play.Sounding ("/Audio/Ambient/GameTheme"));
		// GameObject.Find skips inactive objects, so the checkbox is reached by Transform.Find
		// from the active Canvas; with SFXOFF unset, the sound box starts checked.
		Assert.True (GameObject.Find ("/Canvas").transform.Find ("SettingsPanel/T-Shirt_Android/CheckBox_sfx/checkbox/checked").gameObject.activeSelf);
		Assert.Null (PlayerController.Instance.dog);
		var levels = LevelManager.Instance.levels;
		// Fifteen floors are built at once and labelled with two digits, so floor 3 reads 03.
		Assert.Equal (15, levels.Count);
		Assert.Equal ("03", levels[3].transform.Find ("Canvas/Text").GetComponent<UnityEngine.UI.Text> ().text);
		// At the menu each floor has exactly one active decoration child and no Enemy or Powerup
		// components under it, yet at least one floor already has entries in its powerups list.
		Assert.All (levels, l => Assert.Single (Enumerable.Range (0, l.decoration.childCount), d => l.decoration.GetChild (d).gameObject.activeSelf));
		Assert.All (levels, l => Assert.Empty (l.GetComponentsInChildren<Enemy> ()));
		Assert.All (levels, l => Assert.Empty (l.GetComponentsInChildren<Powerup> ()));
		Assert.Contains (levels, l => l.powerups.Count > 0);
		// GetComponentsInChildren also returns the floor itself, whose parent is not the floor, so
		// the filter counts only direct children: every floor of every tile must have exactly one.
		foreach (MidBuildingTileController tile in Object.FindObjectsOfType<MidBuildingTileController> ())
			Assert.All (tile.floors, f => Assert.Single (f.GetComponentsInChildren<Transform> (), d => d.parent == f));
		// The player starts on floor 0, standing at that floor's height.
		Assert.Equal (levels[0].transform.position.y, Play.Player.transform.position.y);
		Assert.Equal (0, Play.Player.currentLevel.GetId ());
	}

	[Fact]
	public void TapToPlayShowsTheTutorialOnceThenPlaysWithMusicAndGreeting ()
	{
		Play.Start ();
		// No TUTORIAL pref is set, so the first tap shows the tutorial and the game stays in
		// preGame until the tutorial is clicked.
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/TapToPlay", "frames 1");
		Assert.True (Play.Shown ("/Canvas/Tutorial"));
		Assert.Equal (GameController.PHASE.preGame, GameController.Instance.phase);
		Play.Do ("click /Canvas/Tutorial", "frames 1");
		Assert.False (Play.Shown ("/Canvas/Tutorial"));
		Assert.Equal (GameController.PHASE.game, GameController.Instance.phase);
		Assert.True (Play.Sounding ("/Audio/Ambient/GameTheme"));
		Assert.True (Play.Sounding ("/Player/AudioSources/Greeting"));
		Assert.False (Play.Sounding ("/Audio/MenuTheme"));
		// Enemies are expected only once play begins; the start-up test found none at the menu.
		Assert.Contains (LevelManager.Instance.levels, l => l.GetComponentsInChildren<Enemy> ().Length > 0);
		// Restart keeps the prefs, so a second tap goes straight to the game phase: the tutorial
		// is shown once per fresh install.
		GameController.Instance.Restart ();
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/TapToPlay", "frames 1");
		Assert.False (Play.Shown ("/Canvas/Tutorial"));
		Assert.Equal (GameController.PHASE.game, GameController.Instance.phase);
	}

	[Fact]
	public void PlayerRunsTurnsAndJumpsToTheFloorAbove ()
	{
		Play.Playing ();
		Player player = Play.Player;
		// The right limit is 95% across the viewport. After 180 frames the player must be within
		// 0.1 of it and have turned, which shows as a change of localScale.x.
		float xRight = Camera.main.ViewportToWorldPoint (new Vector3 (0.95f, 0, 0)).x;
		float x = player.transform.position.x;
		Play.Do ("frames 30");
		Assert.NotEqual (x, player.transform.position.x);
		float scale = player.transform.localScale.x;
		Play.Do ("frames 150");
		Assert.True (player.transform.position.x <= xRight + 0.1f);
		Assert.NotEqual (scale, player.transform.localScale.x);

		// A press of 5 frames is too short to climb: the player lands back on floor 0 at its
		// height. JumpUp holds for 50 frames instead.
		Play.Do ("press 360 640", "frames 5", "release", "frames 60");
		Assert.Equal (0, player.currentLevel.GetId ());
		Assert.Equal (LevelManager.Instance.levels[0].transform.position.y, player.transform.position.y);

		// While the press is held, here for 30 frames, floor 1's Front decoration is at z 305.
		// After 50 frames held in all and the landing it is back at 200, and the player is on
		// floor 1, counted as the first level reached, with the camera raised by one
		// interLevelGap.
		Play.Do ("press 360 640", "frames 30");
		Transform front = LevelManager.Instance.levels[1].decoration.GetComponentsInChildren<Transform> ().First (t => t.name == "Front");
		Assert.Equal (305f, front.position.z);
		Play.Do ("frames 20", "release", "frames 60");
		Assert.Equal (200f, front.position.z);
		Assert.Equal (1, player.currentLevel.GetId ());
		Assert.Equal (1, GameDB.Instance.GetLevelsReached ());
		Assert.Equal ("1", Play.Text ("/Canvas/LevelReached/Text"));
		Assert.Equal (GameSettings.Instance.interLevelGap, Camera.main.transform.position.y, 3);
	}

	[Fact]
	public void EnemiesFillTheFloorsFromTheSecondAndRunnersPatrol ()
	{
		Play.Playing ();
		var levels = LevelManager.Instance.levels;
		int empty = 0;
		// Floors are walked in list order. Floors 0 and 1 carry no enemy and later floors at most
		// one. empty counts the run of enemy-less floors from floor 2 on and resets on any floor
		// with an enemy, so no two floors in a row may be empty. Example: floors 2, 3 and 4 with
		// 1, 0 and 0 enemies give empty 0, 1 and 2, and the check fails at floor 4.
		foreach (Level level in levels) {
			int enemies = level.GetComponentsInChildren<Enemy> ().Length;
			Assert.True (enemies <= (level.GetId () >= 2 ? 1 : 0));
			empty = level.GetId () >= 2 && enemies == 0 ? empty + 1 : 0;
			Assert.True (empty <= 1);
		}
		// The first enemy that is neither Other nor CoolCop is taken as a runner.
		Enemy runner = levels.SelectMany (l => l.GetComponentsInChildren<Enemy> ()).First (e => e.enemy_Type != Enemy.ENEMY_TYPE.Other && e.enemy_Type != Enemy.ENEMY_TYPE.CoolCop);
		int direction = System.Math.Sign (runner.runDirection);
		float scale = runner.transform.localScale.x;
		// The runner is put at x 4 on the side it runs toward, or x -4 when it runs left. Within
		// 10 frames it must turn, flip its scale and walk back, so that x times its old direction
		// ends between 3 and 3.9.
		runner.transform.position = new Vector3 (4 * direction, runner.transform.position.y, runner.transform.position.z);
		Play.Do ("frames 10");
		Assert.Equal (-direction, System.Math.Sign (runner.runDirection));
		Assert.Equal (-scale, runner.transform.localScale.x);
		Assert.InRange (runner.transform.position.x * direction, 3, 3.9f);
		// Pizzan is enabled twice. Each enable must give a speed within the settings' range, and
		// the two speeds must differ, so the speed is drawn again on every enable.
		GameObject pizzan = Play.Player.currentLevel.enemyController.transform.Find ("Pizzan").gameObject;
		float[] speeds = new float[2];
		for (int i = 0; i < 2; i++) {
			pizzan.SetActive (true);
			speeds[i] = Mathf.Abs (pizzan.GetComponent<Enemy> ().runDirection);
			pizzan.SetActive (false);
			Assert.InRange (speeds[i], GameSettings.Instance.pizzanSpeedMin, GameSettings.Instance.pizzanSpeedMax);
		}
		Assert.NotEqual (speeds[0], speeds[1]);
	}

	[Fact]
	public void TouchingAnEnemyKillsThePlayerAndEndsTheGame ()
	{
		// With the leaderboard flag set, the game over submits the score, and the leaderboard stub
		// logs it.
		Play.Playing (() => PlayerPrefs.SetInt ("IsLeaderboardLoggedIn", 1));
		// JumpUp takes the player to floor 1, so the final score is 1.
		Play.JumpUp ();
		GameObject chef = Play.Meet ("Chef");
		// One frame after the Chef touches the player, the death has begun: vibration logged,
		// dying stage, death sound and an active effect.
		string log = Play.Do ("frames 1");
		Assert.Contains ("Vibrate", log);
		Assert.Equal (Player.LIFESTAGE.dying, Play.Player.lifestage);
		Assert.True (Play.Sounding ("/Player/AudioSources/Death"));
		Assert.Contains (Play.Player.effects, e => e.activeSelf);
		// 20 frames later the player is hidden and the Chef gone. 110 more, 131 after the touch,
		// bring the game-over panel with "Your Score " (trailing space) and a score of 1, which
		// becomes the hi score because the prefs started empty.
		Play.Do ("frames 20");
		Assert.False (Play.Player.GetComponent<MeshRenderer> ().enabled);
		Assert.False (chef.activeSelf);
		log = Play.Do ("frames 110");
		Assert.True (Play.Shown ("/Canvas/GameOverPanel"));
		Assert.False (Play.Shown ("/Canvas/InGameUI"));
		Assert.Equal ("Your Score ", Play.Text ("/Canvas/GameOverPanel/YourScore"));
		Assert.Equal ("1", Play.Text ("/Canvas/GameOverPanel/Score"));
		Assert.True (Play.Sounding ("/Audio/GameOver"));
		Assert.Equal (1, PlayerPrefs.GetInt ("HiScore"));
		Assert.Contains ("score 1 submitted", log);
	}

	[Fact]
	public void TouchingABurgerCountsItAndItGoes ()
	{
		// The 4 saved burgers plus the one laid give 5, both in GameDB and on the counter.
		Play.Playing (() => PlayerPrefs.SetInt ("BurgersCollected", 4));
		GameObject burger = Play.Lay ("burger");
		Play.Do ("frames 1");
		Assert.Equal (5, GameDB.Instance.GetCurrentCoins ());
		Assert.Equal ("5", Play.Text ("/Canvas/InGameUI/ShopPanel/Counter"));
		Assert.True (Play.Sounding ("/Audio/BurgerEaten"));
		Assert.Contains (burger.GetComponent<Powerup> ().effects, e => e.activeSelf);
		// The burger leaves the floor's powerups list at once but is destroyed only later. burger
		// == null uses Unity's overloaded equality, which is true once the object is destroyed,
		// and that must happen within 61 more frames.
		Assert.DoesNotContain (burger, Play.Player.currentLevel.powerups);
		Play.Do ("frames 61");
		Assert.True (burger == null);
	}

	[Fact]
	public void AShieldSavesThePlayerFromOneEnemy ()
	{
		Play.Playing ();
		Play.Lay ("Invulnerability");
		Play.Do ("frames 1");
		Assert.True (Play.Player.isShielded);
		Assert.True (Play.Shown ("/Player/ShieldBubble"));
		Assert.True (Play.Sounding ("/Audio/ShieldPickUp"));
		// The bubble's alpha must change within 5 frames, so the shield glow pulses.
		float glow = Play.Get<tk2dSprite> ("/Player/ShieldBubble").color.a;
		Play.Do ("frames 5");
		Assert.NotEqual (glow, Play.Get<tk2dSprite> ("/Player/ShieldBubble").color.a);
		// Touching Fat while shielded spends the shield, not the life: the player stays alive, and
		// Fat goes inactive with its effects and the kill sound, then is disabled within 130
		// frames.
		GameObject fat = Play.Meet ("Fat");
		Play.Do ("frames 1");
		Assert.Equal (Player.LIFESTAGE.alive, Play.Player.lifestage);
		Assert.False (Play.Player.isShielded);
		Assert.Equal (Enemy.STATUS.inactive, fat.GetComponent<Enemy> ().status);
		Assert.Contains (fat.GetComponent<EnemyEffect> ().effects, e => e.activeSelf);
		Assert.True (Play.Sounding ("/Audio/KillEnemy"));
		Play.Do ("frames 130");
		Assert.False (fat.activeSelf);
	}

	[Fact]
	public void ABoughtDogFollowsThenTakesOverAfterTheDeath ()
	{
		// Skin 10 is saved as unlocked and chosen, so the carousel opens on it and one drag left
		// reaches the Doggy skin; the tutorial is skipped.
		Play.Start ("Game", () => {
			PlayerPrefs.SetInt ("TUTORIAL", 1);
			PlayerPrefs.SetString ("Unlocked", "0|10");
			PlayerPrefs.SetInt ("Player", 10);
		});
		// answerPaid is set after Play.Start, which resets it to false; from here the billing stub
		// answers purchases as paid.
		AndroidInAppPurchaseManager.answerPaid = true;
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/Skins", "frames 2");
		Play.DragOneSkinLeft ();
		Assert.Equal ("Doggy", Play.Text ("/CharSelect_UI/skins/Dog_UI/Canvas/Text"));
		// Unlock buys the dog through billing, whose answer arrives on a later frame, hence the 60
		// frames before Choose. Once chosen, the bought dog follows the player.
		Play.Do ("click /Canvas/CharSelectPanel/Unlock", "frames 60", "click /Canvas/CharSelectPanel/Choose", "frames 60");
		Player dog = PlayerController.Instance.dog;
		Assert.Equal ("Dog", dog.name);
		Assert.Equal (Player.LIFESTAGE.follow, dog.lifestage);
		Play.JumpUp ();
		Play.Do ("frames 30");
		// After a jump and 30 frames, the dog has reached the player's height.
		Assert.Equal (Play.Player.transform.position.y, dog.transform.position.y);
		// After Fat and then the Chef, Play.Player is the dog itself. Control has passed to it
		// instead of the game ending, time runs at 0.1, and the dog is immortal.
		Play.Meet ("Fat");
		Play.Do ("frames 1");
		Assert.False (Play.Player.isShielded);
		Play.Meet ("Chef");
		Play.Do ("frames 1");
		Assert.Same (dog, Play.Player);
		Assert.Equal (0.1f, Time.timeScale);
		Assert.True (dog.isImmortal);
		// Over the next 100 frames the dog must blink, with its renderer off on some frame. By the
		// end, time is back at 1, the dog is alive and no game-over panel shows; its immortality
		// ends within 60 frames more.
		bool blinked = false;
		for (int i = 0; i < 100; i++) {
			Play.Do ("frames 1");
			blinked |= !dog.GetComponent<MeshRenderer> ().enabled;
		}
		Assert.True (blinked);
		Assert.Equal (1f, Time.timeScale);
		Assert.Equal (Player.LIFESTAGE.alive, dog.lifestage);
		Assert.False (Play.Shown ("/Canvas/GameOverPanel"));
		Play.Do ("frames 60");
		Assert.False (dog.isImmortal);
		// The dog took over on floor 1, so one jump takes it to floor 2 and the camera to two
		// interLevelGaps; the Chef met there ends the game this time.
		Play.JumpUp ();
		Assert.Equal (2, dog.currentLevel.GetId ());
		Assert.Equal (2 * GameSettings.Instance.interLevelGap, Camera.main.transform.position.y, 3);
		Play.Meet ("Chef");
		Play.Do ("frames 130");
		Assert.True (Play.Shown ("/Canvas/GameOverPanel"));
	}

	[Fact]
	public void NextAndTempRestartReloadTheGameShowingTheNewHiScore ()
	{
		Play.Playing ();
		Play.JumpUp ();
		Play.Meet ("Chef");
		// 130 frames after the death bring the game-over panel. Next returns to the menu on floor
		// 0, showing the new hi score of 1.
		Play.Do ("frames 130", "click /Canvas/GameOverPanel/Next", "frames 2");
		Assert.Equal ("Hi Score 1", Play.Text ("/Canvas/MainMenuPanel/hiscore"));
		Assert.Equal (0, Play.Player.currentLevel.GetId ());
		Play.Do ("click /Canvas/MainMenuPanel/TapToPlay", "frames 2");
		Play.JumpUp ();
		Play.Meet ("Chef");
		Play.Do ("frames 130");
		// The test slows time itself so that TempRestart must set the time scale back to 1 on its
		// way to the menu's preGame phase.
		Time.timeScale = 0.1f;
		Play.Do ("click /Canvas/GameOverPanel/TempRestart", "frames 2");
		Assert.Equal (1f, Time.timeScale);
		Assert.True (Play.Shown ("/Canvas/MainMenuPanel"));
		Assert.Equal (GameController.PHASE.preGame, GameController.Instance.phase);
	}

	[Fact]
	public void FloorsFlipAtRandomTheHorseBlinksAndTheBuildingClimbsSlower ()
	{
		Play.Playing ();
		// The floors' sprites must include both flipped ones, with a negative x scale, and
		// unflipped ones.
		Assert.Contains (LevelManager.Instance.levels, l => l.GetComponent<tk2dSprite> ().scale.x < 0);
		Assert.Contains (LevelManager.Instance.levels, l => l.GetComponent<tk2dSprite> ().scale.x > 0);
		Assert.True (Play.Shown ("/MainBuilding/Tile0/Horse"));
		// Within 60 frames the horse's eye cover must be both present and absent, so the horse
		// blinks.
		bool blinked = false, opened = false;
		for (int i = 0; i < 60; i++) {
			Play.Do ("frames 1");
			blinked |= Play.Shown ("/MainBuilding/Tile0/Horse/EyeCover");
			opened |= !Play.Shown ("/MainBuilding/Tile0/Horse/EyeCover");
		}
		Assert.True (blinked && opened);
		Transform[] tiles = Camera.main.GetComponent<CameraMove> ().mainBuildingTiles.Select (t => t.transform).ToArray ();
		float tile1 = tiles[1].position.y;
		// A local function, so the decals are read again after the tile has moved.
		Transform[] Decals () { return tiles[0].GetComponentsInChildren<Transform> ().Where (t => t.name.StartsWith ("Decal")).ToArray (); }
		Transform[] decals = Decals ();
		// Setting the current floor to 8 and calling UpdateMoveCamera sends the camera up. Frames
		// run, at most 600, until tile 0, which starts below tile 2, rises above it, that is until
		// it has been moved to the top.
		Play.Player.currentLevel = LevelManager.Instance.levels[8];
		Play.Player.cameraMove.UpdateMoveCamera ();
		for (int i = 0; i < 600 && tiles[0].position.y < tiles[2].position.y; i++)
			Play.Do ("frames 1");
		float climb = Camera.main.transform.position.y;
		// The camera has then climbed between 25.6 and 26.8. Tile 1 must have moved by only climb
		// times mainBuildingMoveRatio: with a ratio of 0.5 and a climb of 26 that would be 13.
		// Tile 0 now sits 6.4 above tile 2.
		Assert.InRange (climb, 25.6f, 26.8f);
		Assert.Equal (tile1 + climb * GameSettings.Instance.mainBuildingMoveRatio, tiles[1].position.y, 3);
		Assert.Equal (tiles[2].position.y + 6.4f, tiles[0].position.y, 3);
		// NotEqual compares the two arrays element by element, so the moved tile must now hold
		// other decal transforms.
		Assert.NotEqual (decals, Decals ());
		// For the 9 frames after the move, the horse's eye cover must stay on.
		for (int i = 0; i < 9; i++) {
			Assert.True (Play.Shown ("/MainBuilding/Tile0/Horse/EyeCover"));
			Play.Do ("frames 1");
		}
	}
}
