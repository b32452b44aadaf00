/*
 * Drives the game from the command line: the first argument picks the scene (Splash by default),
 * the second the prefs file, and each line of standard input is then one command until input ends.
 * Commands advance time in whole 1/60-second frames, hold or lift a touch, click a UI button by
 * its path, seed the random generator, or print a text picture of the screen. Click and Show find
 * objects by the names Scenes gives them, so renaming an object there changes what these commands
 * accept and print.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does Unity's part: builds the scene that is loaded, runs frames, and passes a player's touches and
// button presses, read one command a line from standard input.
public static class Host
{
	/// <summary>
	/// Last touch point; release takes no coordinates and lifts the touch where the last press or
	/// move left it.
	/// </summary>
	static float touchX, touchY;

	public static void Main (string[] args)
	{
		PlayerPrefs.Use (args.Length > 1 ? args[1] : "playerprefs.txt");
		Start (args.Length > 0 ? args[0] : "Splash");
		string line;
		while ((line = Console.ReadLine ()) != null)
			Command (line);
	}

	public static void Start (string scene)
	{
		// Engine.scenes is static, so the scenes are registered only on the first Start; their
		// order gives the build indexes, Splash 0 and Game 1, used when a scene is loaded by
		// number.
		if (Engine.scenes.Count == 0) {
			Engine.scenes.Add (("Splash", Scenes.Splash));
			Engine.scenes.Add (("Game", Scenes.Game));
		}
		Screen.width = 720;
		Screen.height = 1280;
		Engine.Load (scene);
	}

	public static void Command (string line)
	{
		// Runs of spaces give no empty words, and a blank line does nothing.
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// The invariant culture makes 0.5 read the same in every locale; a missing word or a bad
		// number throws out of Command, and Main does not catch it.
		float Number (int i) { return float.Parse (words[i], System.Globalization.CultureInfo.InvariantCulture); }
		switch (words[0]) {
		case "frames":
			// The count is truncated: frames 2.9 runs two frames, and frames 30 runs half a second
			// of game time.
			for (int i = 0; i < (int)Number (1); i++)
				Engine.RunFrame (1f / 60f);
			break;
		case "press":
		case "move":
			touchX = Number (1);
			touchY = Number (2);
			Engine.Touch (true, touchX, touchY);
			break;
		case "release":
			Engine.Touch (false, touchX, touchY);
			break;
		case "click":
			Click (words[1]);
			break;
		case "screen":
			Show ();
			break;
		case "seed":
			UnityEngine.Random.InitState ((int)Number (1));
			break;
		default:
			Console.WriteLine ("unknown command: " + line);
			break;
		}
	}

	static void Click (string path)
	{
		// The path /Canvas/MainMenuPanel/TapToPlay splits into the root name Canvas and the rest,
		// MainMenuPanel/TapToPlay, which is looked up below that root; a one-part path names the
		// root itself.
		string[] parts = path.Trim ('/').Split ('/', 2);
		GameObject root = GameObject.Find ("/" + parts[0]);
		Transform found = root == null || parts.Length == 1 ? root?.transform : root.transform.Find (parts[1]);
		Button button = found == null ? null : found.GetComponent<Button> ();
		if (button == null) {
			Console.WriteLine ("refused: there is no button " + path);
		} else if (!found.gameObject.activeInHierarchy) {
			Console.WriteLine ("refused: " + path + " is not shown");
		} else if (!button.interactable) {
			Console.WriteLine ("refused: " + path + " is not interactable");
		} else {
			// The button is selected while its listeners run, so a handler reading
			// currentSelectedGameObject sees it; an exception is printed and the session goes on.
			EventSystem.current.currentSelectedGameObject = found.gameObject;
			try {
				button.onClick.Invoke ();
			} catch (Exception e) {
				Console.WriteLine ("Exception: " + e);
			}
			EventSystem.current.currentSelectedGameObject = null;
		}
	}

	static string Buttons (Transform panel)
	{
		// The panel's own Button is left out, so ShopPanel lists only the buttons inside it;
		// hidden buttons are skipped by GetComponentsInChildren.
		var names = panel.GetComponentsInChildren<Button> ().Where (b => b.transform != panel).Select (b => b.name);
		return names.Any () ? " [" + string.Join (", ", names) + "]" : "";
	}

	static string Xy (Vector3 p) { return string.Format ("x {0:0.00} y {1:0.00}", p.x, p.y); }

	// What the screen shows.
	static void Show ()
	{
		Console.WriteLine ("scene " + SceneManager.GetActiveScene ().name + ", timeScale " + Time.timeScale);
		GameObject canvas = GameObject.Find ("/Canvas");
		// With a Canvas its top-level panels are listed; without one, as in Splash, every root
		// object is.
		var shown = canvas != null
			? Enumerable.Range (0, canvas.transform.childCount).Select (canvas.transform.GetChild)
			: UnityEngine.Object.FindObjectsOfType<Transform> ().Where (t => t.parent == null);
		Console.WriteLine ("shown: " + string.Join (", ", shown.Where (t => t.gameObject.activeSelf).Select (t => t.name + Buttons (t))));
		// Empty texts are skipped, and so is each floor's number label (a Text under a Canvas
		// under a Level), because the floor lines below print it.
		var texts = UnityEngine.Object.FindObjectsOfType<Text> ().Where (t => t.text != "" && t.transform.parent.parent?.GetComponent<Level> () == null);
		Console.WriteLine ("texts: " + string.Join (", ", texts.Select (t => t.name + " \"" + t.text + "\"")));
		var sounds = UnityEngine.Object.FindObjectsOfType<AudioSource> ().Where (s => s.isPlaying);
		Console.WriteLine ("sounds: " + string.Join (", ", sounds.Select (s => s.name)));
		if (canvas == null) return;
		Player player = PlayerController.Instance.player, dog = PlayerController.Instance.dog;
		foreach (Player p in new[] { player, dog })
			if (p != null)
				Console.WriteLine ((p == dog ? "dog: " : "player: ") + p.name + ", " + Xy (p.transform.position) + (p.currentLevel != null ? ", floor " + p.currentLevel.GetId () : "") + ", " + p.lifestage
					+ (p.isShielded ? ", shielded" : "") + (p.GetComponent<MeshRenderer> ().enabled ? "" : ", unseen"));
		Camera camera = Camera.main;
		Console.WriteLine (string.Format ("camera: y {0:0.00}", camera.transform.position.y));
		Console.WriteLine ("building: " + string.Join (", ", camera.GetComponent<CameraMove> ().mainBuildingTiles.Select (tile => {
			HorseObject horse = tile.GetComponent<HorseController> ()?.horseObject;
			string y = tile.name + string.Format (" at y {0:0.00}", tile.transform.position.y);
			if (horse == null) return y;
			return y + (horse.gameObject.activeSelf ? " (horse" + (horse.transform.localScale.x < 0 ? ", mirrored" : "") + (horse.eyeCover.activeSelf ? ", eye covered" : "") + ")" : " (horse hidden)");
		})));
		float bottom = camera.ViewportToWorldPoint (new Vector3 (0, 0, 0)).y, top = camera.ViewportToWorldPoint (new Vector3 (0, 1, 0)).y;
		// Floors whose y lies from one unit below the view's bottom edge up to its top edge.
		foreach (Level level in LevelManager.Instance.levels.Where (l => l.transform.position.y >= bottom - 1 && l.transform.position.y <= top)) {
			// Active enemies and power-ups of the floor, each with its x, with the (Clone) suffix
			// of instantiated copies removed.
			var things = Enumerable.Range (0, level.enemyController.transform.childCount).Select (level.enemyController.transform.GetChild)
				.Concat (level.powerups.Where (p => p != null).Select (p => p.transform))
				.Where (t => t.gameObject.activeInHierarchy)
				.Select (t => t.name.Replace ("(Clone)", "") + string.Format (" x {0:0.00}", t.position.x));
			Console.WriteLine (string.Format ("floor {0} at y {1:0.00}{2}{3}: {4}", level.transform.Find ("Canvas/Text").GetComponent<Text> ().text, level.transform.position.y,
				level.GetComponent<tk2dSprite> ().scale.x < 0 ? ", flipped" : "", level.IsSwitched () ? ", decoration behind" : "", string.Join (", ", things)));
		}
	}
}
