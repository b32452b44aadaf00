/*
 * Checks game rules with xUnit facts that drive Unity scenes through the Play helper, step frames,
 * and read back singletons such as LevelManager, GameController, GameDB and GameSettings. Each
 * fact builds its own state first, either with Engine.Reset and a bare component, or with
 * Play.Start or Play.Playing, optionally given a callback that writes PlayerPrefs. Assertions then
 * inspect objects after a set number of frames, or the log text that Play.Run returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// The facts share static singletons and PlayerPrefs, so test parallelization is turned off for the
/// whole assembly.
/// </summary>
public class RuleTests
{
	[Fact]
	public void BuildingDecalIndexIsNeverOneOfTheLastFive ()
	{
		Engine.Reset ();
		GameSettings settings = new GameObject ("GameSettings").AddComponent<GameSettings> ();
		settings.Init ();
		// A sliding window of the five most recent indexes. After draws 3, 7, 1, 12 and 5, the
		// next draw must avoid all five; then 3 drops out and may come back.
		var last = new List<int> ();
		for (int i = 0; i < 200; i++) {
			int index = settings.GetRandomIndex ();
			Assert.InRange (index, 0, 19);
			Assert.DoesNotContain (index, last);
			last.Add (index);
			if (last.Count > 5) last.RemoveAt (0);
		}
	}

	[Fact]
	public void LevelManagerFindsTheFloorBelowAboveAndLowestInView ()
	{
		Play.Start ();
		Play.Do ("frames 2");
		var levels = LevelManager.Instance.levels;
		Transform probe = new GameObject ("probe").transform;
		probe.position = levels[2].transform.position;
		Assert.Same (levels[2], LevelManager.Instance.GetLevelBelow (probe));
		Assert.Same (levels[3], LevelManager.Instance.GetLevelAbove (probe));
		// Raising the probe 3.3 units must keep it between floors 2 and 3, so the floor gap has to
		// be larger than that.
		probe.position += new Vector3 (0, 3.3f, 0);
		Assert.Same (levels[2], LevelManager.Instance.GetLevelBelow (probe));
		Assert.Same (levels[3], LevelManager.Instance.GetLevelAbove (probe));
		// Just under floor 0 there is no floor below, and floor 14, the top of the list, has none
		// above.
		probe.position = levels[0].transform.position - new Vector3 (0, 0.1f, 0);
		Assert.Null (LevelManager.Instance.GetLevelBelow (probe));
		probe.position = levels[14].transform.position;
		Assert.Null (LevelManager.Instance.GetLevelAbove (probe));
		// The camera's lower edge sits at floor 2's height minus 0.1, just below floor 2, so floor
		// 2 is the lowest floor in view.
		Camera.main.transform.position = new Vector3 (0, levels[2].transform.position.y + Camera.main.orthographicSize - 0.1f, -10);
		Assert.Equal (levels[2].transform.position, LevelManager.Instance.GetLowestLevelPosition ());
	}

	[Fact]
	public void FloorsOutOfSightMoveOnTopOnlyOnceTheCameraIsFarAbove ()
	{
		Play.Playing ();
		var levels = LevelManager.Instance.levels;
		Level first = levels[0];
		// At 8 units above floor 4 nothing is recycled. At 9 units, five floors move to the top:
		// levels[0] now has id 5, and the old floor 0 lands at index 10 with id 15, one gap above
		// the old top.
		Camera.main.transform.position = new Vector3 (0, levels[4].transform.position.y + 8, -10);
		LevelManager.Instance.SetNextLevel ();
		Assert.Same (first, levels[0]);
		Camera.main.transform.position = new Vector3 (0, levels[4].transform.position.y + 9, -10);
		float top = levels[14].transform.position.y;
		LevelManager.Instance.SetNextLevel ();
		Assert.Equal (15, levels.Count);
		Assert.Equal (5, levels[0].GetId ());
		Assert.Same (first, levels[10]);
		Assert.Equal (15, first.GetId ());
		Assert.Equal ("15", first.transform.Find ("Canvas/Text").GetComponent<UnityEngine.UI.Text> ().text);
		Assert.Equal (top + GameSettings.Instance.interLevelGap, first.transform.position.y, 3);
		Assert.Equal (top + 5 * GameSettings.Instance.interLevelGap, levels[14].transform.position.y, 3);
		// Each recycled floor, at indexes 10 to 14, has at most one enemy and exactly one active
		// decoration.
		Assert.All (levels.Skip (10), l => Assert.True (l.GetComponentsInChildren<Enemy> ().Length <= 1));
		Assert.All (levels.Skip (10), l => Assert.Single (Enumerable.Range (0, l.decoration.childCount), d => l.decoration.GetChild (d).gameObject.activeSelf));
		Assert.InRange (first.ShowRandomDecorations (Enumerable.Range (0, first.decoration.childCount).ToList ()), 0, first.decoration.childCount - 1);
	}

	[Fact]
	public void ShieldCounterShieldsThePlayerAfterAFullRowAndSkinTenStartsShielded ()
	{
		Play.Playing ();
		ShieldCounter counter = Play.Player.shieldCounter;
		// Each of the first four increments lights one more glow without shielding the player. The
		// fifth increment shields the player and sets every sphere to its final state.
		for (int floor = 1; floor <= 4; floor++) {
			counter.IncreaseCounterByOne ();
			Assert.Equal (floor, counter.allGlows.Count (g => g.activeSelf));
			Assert.False (Play.Player.isShielded);
		}
		counter.IncreaseCounterByOne ();
		Assert.True (Play.Player.isShielded);
		Assert.All (counter.allGlows, g => Assert.Equal (GlowlingSphere.STATE.final, g.GetComponent<GlowlingSphere> ().state));
		// After 150 frames every glow is off, and a further increment still leaves them all off.
		Play.Do ("frames 150");
		Assert.All (counter.allGlows, g => Assert.False (g.activeSelf));
		counter.IncreaseCounterByOne ();
		Assert.All (counter.allGlows, g => Assert.False (g.activeSelf));

		// With the Player pref set to 10, the player starts already shielded.
		Play.Playing (() => PlayerPrefs.SetInt ("Player", 10));
		Assert.True (Play.Player.isShielded);
	}

	[Fact]
	public void HiScoreIsKeptOnlyWhenBeaten ()
	{
		// The stored high score is 5. Three levels give no new record. The count carries over, so
		// three more reach 6, which beats 5 and is saved.
		Play.Start ("Game", () => PlayerPrefs.SetInt ("HiScore", 5));
		Play.Do ("frames 2");
		for (int i = 0; i < 3; i++) GameDB.Instance.IncreaseLevelReached ();
		Play.Run (GameController.Instance.GameOver);
		Assert.Equal (5, PlayerPrefs.GetInt ("HiScore"));
		for (int i = 0; i < 3; i++) GameDB.Instance.IncreaseLevelReached ();
		Play.Run (GameController.Instance.GameOver);
		Assert.Equal (6, PlayerPrefs.GetInt ("HiScore"));
	}

	[Fact]
	public void InterstitialShowsEveryFifthDeathUnlessNoAdsWasBought ()
	{
		Play.Start ();
		Play.Do ("frames 2");
		string log = "";
		// Only deaths 5 and 10 log an interstitial. Once the no-ads pref is set, no interstitial
		// line is logged at all.
		for (int death = 1; death <= 10; death++) {
			log = Play.Run (GameController.Instance.GameOver);
			Assert.Equal (death % 5 == 0, log.Contains ("Ads: interstitial shown"));
		}
		PlayerPrefs.SetInt ("iap.noadsforever", 1);
		for (int death = 1; death <= 5; death++)
			Assert.DoesNotContain ("Ads: interstitial", Play.Run (GameController.Instance.GameOver));
	}

	[Fact]
	public void LaserFiresAfterPoweringUpEndsAShieldOnCoolingDownAndKillsUnshielded ()
	{
		Play.Playing ();
		// Timeline from this point: poweringUp after 2 frames, shooting by frame 302 while the
		// player is kept alive by the invulnerability shield, coolingDown 90 frames later with the
		// shield gone, and idle after 92 more frames. The next cycle then kills the unshielded
		// player within 490 frames.
		Play.JumpUp ();
		Play.Lay ("Invulnerability");
		Laser laser = Play.Meet ("Laser").GetComponent<Laser> ();
		Play.Do ("frames 2");
		Assert.Equal (Laser.LASER_STATE.poweringUp, laser.laser_state);
		Assert.True (laser.laserSpriteLeft.color.a > 0);
		Play.Do ("frames 300");
		Assert.Equal (Laser.LASER_STATE.shooting, laser.laser_state);
		Assert.True (laser.laserBeam.activeSelf);
		Assert.True (laser.GetComponent<AudioSource> ().isPlaying);
		Assert.Equal (Player.LIFESTAGE.alive, Play.Player.lifestage);
		Assert.True (Play.Player.isShielded);
		Play.Do ("frames 90");
		Assert.Equal (Laser.LASER_STATE.coolingDown, laser.laser_state);
		Assert.False (laser.laserBeam.activeSelf);
		Assert.False (Play.Player.isShielded);
		Play.Do ("frames 92");
		Assert.Equal (Laser.LASER_STATE.idle, laser.laser_state);
		Play.Do ("frames 490");
		Assert.NotEqual (Player.LIFESTAGE.alive, Play.Player.lifestage);
	}

	[Fact]
	public void SplashIsSilentWhenSoundIsOff ()
	{
		// With SFXOFF set to 1, neither splash sound plays, at frame 1 or at frame 161.
		Play.Start ("Splash", () => PlayerPrefs.SetInt ("SFXOFF", 1));
		Play.Do ("frames 1");
		Assert.False (Play.Sounding ("/SplashCustomer"));
		Play.Do ("frames 160");
		Assert.False (Play.Sounding ("/SplashCalvivan"));
	}

	[Fact]
	public void CoolCopCrossesWithItsSoundAndAChefTurnsToTheLandedPlayer ()
	{
		Play.Playing ();
		Level floor2 = LevelManager.Instance.levels[2];
		GameObject cop = floor2.enemyController.transform.Find ("CoolCop").gameObject;
		cop.SetActive (true);
		Play.Do ("frames 1");
		// Once activated, the cop starts outside |x| = 3.6 and is playing its sound by frame 131.
		float x = cop.transform.position.x;
		Assert.True (Mathf.Abs (x) > 3.6f);
		Play.Do ("frames 130");
		Assert.True (cop.GetComponent<AudioSource> ().isPlaying);

		Enemy chef = floor2.enemyController.transform.Find ("Chef").GetComponent<Enemy> ();
		chef.gameObject.SetActive (true);
		cop.SetActive (false);
		// The chef is placed 2 units to either side of the player, running away from it.
		// TargetChefToPlayer must flip runDirection so that its sign is opposite to that side.
		foreach (float side in new[] { 2f, -2f }) {
			chef.transform.position = Play.Player.transform.position + new Vector3 (side, 0, 0);
			chef.runDirection = side;
			floor2.enemyController.TargetChefToPlayer (Play.Player);
			Assert.True (chef.runDirection * side < 0);
		}
	}
}
