/*
 * Animate sets the given text, then fires the NewLevelReached trigger on the animator.
 */
using UnityEngine;
using UnityEngine.UI;
public class LevelReachedUI : MonoBehaviour {
	public Animator anim;
	public Text levelReachedText;

	void Start () {
	} 

	void Update () {
	}

	public void Animate(string txt) {
		levelReachedText.text = txt;
		anim.SetTrigger ("NewLevelReached");
	}

	public void OnAnimationComplete() {
	}
}
