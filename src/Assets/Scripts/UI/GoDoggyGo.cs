using UnityEngine;

public class GoDoggyGo : MonoBehaviour 
{
	void Start () 
	{
		
	}
	

	void Update () 
	{
		
	}

	/// <summary>
	/// Fired when Go Doggy Go animation is done. 
	/// </summary>
	void OnAnimationEnd()
	{//Stop rendering and let player play
		// This runs as an animation event. It hides the banner, and timeScale 1 restores normal
		// game speed.
		GetComponent<Animator>().enabled = false;
		GetComponent<SpriteRenderer>().enabled = false;
		Time.timeScale = 1;// Continue to play
	}
}
