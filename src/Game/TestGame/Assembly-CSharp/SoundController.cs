/*
 * Static audio front: Init reads the SFXOFF preference, caches AudioSources under /Audio and the
 * sfx checkbox under Canvas, then syncs the checkbox with the setting. Every Play/Stop method does
 * nothing while sound is disabled. Init must run before any method that uses the cached sources,
 * because those fields start null. Per-object sounds come from the passed Player, PlayerShield,
 * Laser or Enemy instead of the cache.
 */
using UnityEngine;

public class SoundController : Singleton<SoundController>
{
	private static GameObject box_empty;
	private static GameObject box_checked;
	private static AudioSource gameTheme;
	private static AudioSource areaSound;
	private static AudioSource menuTheme;
	private static AudioSource burgerEaten;
	private static AudioSource gameOverSound;
	private static AudioSource killEnemy;
	private static AudioSource goDoggyGo;

	private static string greeting = "Greeting";
	private static string death = "Death";

	/// <summary>
	/// Gate shared by every Play/Stop method. Init sets it from PlayerPrefs and SetSoundOn sets it
	/// directly.
	/// </summary>
	private static bool isSoundEnabled = true;
	private static  AudioSource shieldPickUp;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public static void Init ()
	{
		// GetInt returns 0 for a missing key, so sound is on by default and only a stored 1 turns
		// it off.
		int s = PlayerPrefs.GetInt ("SFXOFF");

		if (s == 1) {
			isSoundEnabled = false;
		} else {
			isSoundEnabled = true;
		}

		gameTheme = GameObject.Find ("/Audio").transform.FindChild ("Ambient/GameTheme").GetComponent<AudioSource> ();
		areaSound = GameObject.Find ("/Audio").transform.FindChild ("Ambient/AreaSound").GetComponent<AudioSource> ();
		burgerEaten = GameObject.Find ("/Audio").transform.FindChild ("BurgerEaten").GetComponent<AudioSource> ();
		gameOverSound = GameObject.Find ("/Audio").transform.FindChild ("GameOver").GetComponent<AudioSource> ();
		goDoggyGo = GameObject.Find ("/Audio").transform.FindChild ("GoDoggyGo").GetComponent<AudioSource> ();
		killEnemy = GameObject.Find ("/Audio").transform.FindChild ("KillEnemy").GetComponent<AudioSource> ();
		menuTheme = GameObject.Find ("/Audio").transform.FindChild ("MenuTheme").GetComponent<AudioSource> ();
		shieldPickUp = GameObject.Find ("/Audio").transform.FindChild ("ShieldPickUp").GetComponent<AudioSource> ();

		// The path includes GameController.tShirt_name, so the matching settings panel variant
		// must exist when Init runs.
		box_empty = GameObject.Find ("Canvas").transform.FindChild ("SettingsPanel/" + GameController.tShirt_name + "/CheckBox_sfx/checkbox/empty").gameObject;
		box_checked = GameObject.Find ("Canvas").transform.FindChild ("SettingsPanel/" + GameController.tShirt_name + "/CheckBox_sfx/checkbox/checked").gameObject;
		if (isSoundEnabled) {

			box_empty.SetActive (false);
			box_checked.SetActive (true);
		} else {

			box_empty.SetActive (true);
			box_checked.SetActive (false);
		}
	}

	/// <summary>
	/// Saves the choice as SFXOFF (1 means off). It does not update the checkbox objects or stop
	/// anything already playing.
	/// </summary>
	public static void SetSoundOn (bool s)
	{
		if (s) {
			PlayerPrefs.SetInt ("SFXOFF", 0);
		} else {
			PlayerPrefs.SetInt ("SFXOFF", 1);
		}

		isSoundEnabled = s;
	}

	public static void PlayGameMusic ()
	{
		if (isSoundEnabled) {
			gameTheme.Play ();
			areaSound.Play ();
		}
	}

	public static void StopGameMusic ()
	{
		// Stopping is also gated, so music started before sound was turned off keeps playing
		// through this call.
		if (isSoundEnabled) {
			gameTheme.Stop ();
			areaSound.Stop ();
		}
	}

	public static void PlayBurgerEaten ()
	{
		if (isSoundEnabled) {
			burgerEaten.Play ();
		}
	}

	public static void PlayGameOverSound ()
	{
		if (isSoundEnabled) {
			gameOverSound.Play ();
		}
	}

	public static void PlayGreetingSound (Player player)
	{
		if (isSoundEnabled) {
			// The Greeting and Death sources are looked up by child name under player.audioSources
			// on every call.
			AudioSource gr = player.audioSources.FindChild (greeting).GetComponent<AudioSource> ();
			if (gr != null) {
				gr.Play ();
			}
		}
	}

	public static void PlayDeathSound (Player player)
	{
		if (isSoundEnabled) {
			AudioSource dt = player.audioSources.FindChild (death).GetComponent<AudioSource> ();
			if (dt != null) {
				dt.Play ();
			}
		}
	}

	public static void PlayShieldPickUpSound(Vector3 position){
		if (isSoundEnabled) {
			// The shared pickup source is moved to the pickup point before playing, so any spatial
			// setting places the sound there.
			shieldPickUp.transform.position = position;
			shieldPickUp.Play ();
		}
	}

	public static void PlayShieldSound (PlayerShield ps)
	{
		if (isSoundEnabled) {
			ps.GetComponent<AudioSource> ().Play ();
		}
	}

	public static void StopShieldSound (PlayerShield ps)
	{
		if (isSoundEnabled) {
			ps.GetComponent<AudioSource> ().Stop ();
		}
	}

	public static void PlayerJumpSound (Player pl)
	{
		if (isSoundEnabled) {
			pl.GetComponent<AudioSource> ().Play ();
		}
	}

	public static void PlayKillEnemySound ()
	{
		if (isSoundEnabled) {
			killEnemy.Play ();
		}
	}

	public static void PlayLaserShootSound (Laser las)
	{
		if (isSoundEnabled) {
			las.GetComponent<AudioSource> ().Play ();
		}
	}

	public static void PlayGoDoggyGoSound ()
	{
		if (isSoundEnabled) {
			goDoggyGo.Play ();
		}
	}

	public static void PlayCoolCopSound (Enemy enemy)
	{
		if (isSoundEnabled) {
			// Only CoolCop enemies are played; any other type logs an error and plays nothing.
			if (enemy.enemy_Type == Enemy.ENEMY_TYPE.CoolCop) {
				enemy.GetComponent<AudioSource> ().Play ();
			} else {
				Debug.LogError ("Incorrect enemy Type: " + enemy.enemy_Type);
				return;
			}
		}
	}

	public static void PlayMenuTheme ()
	{
		if (isSoundEnabled) {
			menuTheme.Play ();
		}
	}

	public static void StopMenuTheme ()
	{
		if (isSoundEnabled) {
			menuTheme.Stop ();
		}
	}
}
