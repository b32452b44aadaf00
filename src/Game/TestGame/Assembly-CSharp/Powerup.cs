/*
 * Plays a pickup effect. EffectPlayback enables one random entry of effects and starts the clock.
 * Each Update while playing then hides powerUp after 0.25 s, and destroys the whole object once
 * the type's duration from GameSettings has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Powerup : MonoBehaviour
{
	private enum STATE
	{
		playing,
		idle,
		completed
	}

	private STATE state = STATE.idle;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (state == STATE.playing) {
			EffectTick ();
		}
	}

	public enum POWERUP_TYPE
	{
		burger,
		shield,
	}

	public GameObject powerUp;

	public List<GameObject> effects = new List<GameObject> ();
	private GameObject selectedEffect;
	private float effectStartTime;
	private float effectDuration;

	public POWERUP_TYPE powerUpType;

	public void EffectPlayback ()
	{
		state = STATE.playing;
		// Real time since startup ignores Time.timeScale, so the effect keeps timing while the
		// game is slowed or paused.
		effectStartTime = Time.realtimeSinceStartup;

		if (powerUpType == POWERUP_TYPE.burger) {
			effectDuration = Singleton<GameSettings>.Instance.burgerEffectDuration;
		} else if (powerUpType == POWERUP_TYPE.shield) {
			effectDuration = Singleton<GameSettings>.Instance.shieldEffectDuration;
		}

		// Random.Range with ints excludes the upper bound, so any index of effects can be picked.
		selectedEffect = effects [Random.Range (0, effects.Count)];

		selectedEffect.SetActive (true);
	}

	void EffectTick(){
		float dTime = Time.realtimeSinceStartup - effectStartTime;
		if (dTime >= 0.25f) {
			powerUp.SetActive (false);
		}

		if (dTime >= effectDuration) {
			GameObject.Destroy (this.gameObject);
		}
	}
}
