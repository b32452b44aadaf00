using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class JobTests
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
		Play.Start ("Game", () => {
			PlayerPrefs.SetInt ("HiScore", 7);
			PlayerPrefs.SetInt ("BurgersCollected", 12);
			PlayerPrefs.SetInt ("IsLeaderboardLoggedIn", 1);
		});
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
		Assert.True (GameObject.Find ("/Canvas").transform.Find ("SettingsPanel/T-Shirt_Android/CheckBox_sfx/checkbox/checked").gameObject.activeSelf);
		Assert.Null (PlayerController.Instance.dog);
		var levels = LevelManager.Instance.levels;
		Assert.Equal (15, levels.Count);
		Assert.Equal ("03", levels[3].transform.Find ("Canvas/Text").GetComponent<UnityEngine.UI.Text> ().text);
		Assert.All (levels, l => Assert.Single (Enumerable.Range (0, 3), d => l.decoration.GetChild (d).gameObject.activeSelf));
		Assert.All (levels, l => Assert.Empty (l.GetComponentsInChildren<Enemy> ()));
		Assert.All (levels, l => Assert.Empty (l.GetComponentsInChildren<Powerup> ()));
		Assert.Contains (levels, l => l.powerups.Count > 0);
		Assert.Equal (levels[0].transform.position.y, Play.Player.transform.position.y);
		Assert.Equal (0, Play.Player.currentLevel.GetId ());
	}

	[Fact]
	public void TapToPlayShowsTheTutorialOnceThenPlaysWithMusicAndGreeting ()
	{
		Play.Start ();
		Play.Do ("frames 2", "click /Canvas/MainMenuPanel/TapToPlay", "frames 1");
		Assert.True (Play.Shown ("/Canvas/Tutorial"));
		Assert.Equal (GameController.PHASE.preGame, GameController.Instance.phase);
		Play.Do ("click /Canvas/Tutorial", "frames 1");
		Assert.False (Play.Shown ("/Canvas/Tutorial"));
		Assert.Equal (GameController.PHASE.game, GameController.Instance.phase);
		Assert.True (Play.Sounding ("/Audio/Ambient/GameTheme"));
		Assert.True (Play.Sounding ("/Player/AudioSources/Greeting"));
		Assert.False (Play.Sounding ("/Audio/MenuTheme"));
		Assert.Contains (LevelManager.Instance.levels, l => l.GetComponentsInChildren<Enemy> ().Length > 0);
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
		float xRight = Camera.main.ViewportToWorldPoint (new Vector3 (0.95f, 0, 0)).x;
		float x = player.transform.position.x;
		Play.Do ("frames 30");
		Assert.NotEqual (x, player.transform.position.x);
		float scale = player.transform.localScale.x;
		Play.Do ("frames 150");
		Assert.True (player.transform.position.x <= xRight + 0.1f);
		Assert.NotEqual (scale, player.transform.localScale.x);

		Play.Do ("press 360 640", "frames 5", "release", "frames 60");
		Assert.Equal (0, player.currentLevel.GetId ());
		Assert.Equal (LevelManager.Instance.levels[0].transform.position.y, player.transform.position.y);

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
}
