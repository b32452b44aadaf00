using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Drives the scenes the example host builds, with the host's own commands.
static class Play
{
	// A fresh start, as on a new phone: empty prefs (then those given), billing answering unpaid.
	public static string Start (string scene = "Game", Action prefs = null)
	{
		Engine.Reset ();
		// These statics outlive a scene load, so each start clears them; otherwise purchases,
		// scores or ad flags leak between tests.
		AndroidInAppPurchaseManager.answerPaid = false;
		AndroidInAppPurchaseManager.Client.Inventory.purchased.Clear ();
		GooglePlayManager.Instance.best.Clear ();
		GameSettings.dead_count = 0;
		GameSettings.if_haveloadads = GameSettings.ifloadbanner = false;
		// A fixed seed repeats floor flips, enemy placement and pizzan speeds, which tests that
		// count or compare them rely on.
		UnityEngine.Random.InitState (1);
		// Runs before the scene loads, so its first frames read these prefs.
		prefs?.Invoke ();
		return Run (() => Host.Start (scene));
	}

	// Start the Game scene and play past the tutorial.
	public static void Playing (Action prefs = null)
	{
		Start ("Game", () => {
			PlayerPrefs.SetInt ("TUTORIAL", 1);
			prefs?.Invoke ();
		});
		Do ("frames 2", "click /Canvas/MainMenuPanel/TapToPlay", "frames 2");
	}

	public static string Do (params string[] commands)
	{
		return Run (() => { foreach (string c in commands) Host.Command (c); });
	}

	public static string Run (Action action)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter ();
		// Output is captured because the stubs and the host report only by printing; the finally
		// restores the console even when a command throws.
		Console.SetOut (output);
		try {
			action ();
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	/// <summary>
	/// Throws on an inactive or missing path, since GameObject.Find finds only active objects.
	/// </summary>
	public static T Get<T> (string path) { return GameObject.Find (path).GetComponent<T> (); }
	public static string Text (string path) { return Get<UnityEngine.UI.Text> (path).text; }
	public static bool Shown (string path) { return GameObject.Find (path) != null; }
	public static bool Sounding (string path) { return Get<AudioSource> (path).isPlaying; }
	public static Player Player { get { return PlayerController.Instance.player; } }

	// Holds a finger down long enough to reach the floor above, and lets the jump land.
	public static string JumpUp () { return Do ("press 360 640", "frames 50", "release", "frames 60"); }

	// Drags the skins carousel one skin to the left and lets it settle.
	public static void DragOneSkinLeft () { Do ("press 700 640", "frames 2", "move 400 640", "frames 3", "move 100 640", "frames 3", "release", "frames 60"); }

	// Puts an enemy of the player's floor right where the player runs.
	public static GameObject Meet (string enemy)
	{
		GameObject go = Player.currentLevel.enemyController.transform.Find (enemy).gameObject;
		go.SetActive (true);
		go.transform.position = Player.transform.position;
		return go;
	}

	// Lays a power-up from /PowerUps on the player's floor where the player runs, as LevelManager lays them.
	public static GameObject Lay (string powerUp)
	{
		GameObject go = UnityEngine.Object.Instantiate (GameObject.Find ("/PowerUps/" + powerUp));
		go.transform.SetParent (Player.currentLevel.transform);
		go.transform.position = Player.transform.position + new Vector3 (0, 1.5f, 0);
		// Listed on the floor, as the game lists its own, so a pickup can remove it.
		Player.currentLevel.powerups.Add (go);
		return go;
	}
}
