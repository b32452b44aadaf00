/*
 * Runs a blink loop: StartAnimation shows eyeCover for GameSettings.blinkTime, hides it, waits a
 * random pause, and restarts itself while isAnimatng is true. StopAnimation only clears the flag,
 * so the running cycle still finishes before the loop ends.
 */
using UnityEngine;
using System.Collections;

public class HorseObject : MonoBehaviour {

	public GameObject eyeCover;
	private bool isAnimatng;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Flip_X(){
		Vector3 myScale = transform.localScale;
		// Negating x mirrors the object horizontally, and a second call restores the original
		// facing.
		this.transform.localScale = new Vector3(-1.0f*myScale.x, myScale.y, myScale.z);
	}

	public void StartAnimation(){
		isAnimatng = true;
		StartCoroutine("AnimationCoroutine");
	}

	public void StopAnimation(){
		isAnimatng = false;
	}

	IEnumerator AnimationCoroutine(){
		eyeCover.SetActive (true);
		yield return new WaitForSeconds(Singleton<GameSettings>.Instance.blinkTime);
		eyeCover.SetActive (false);

		yield return new WaitForSeconds (Random.Range(0.0f, Singleton<GameSettings>.Instance.animationDeltaTimeMax));

		if (isAnimatng) {
			StartCoroutine ("AnimationCoroutine");
		}
	}
}
