/*
 * Drives the logo splash. Animate shows the background and enables the Animator. OnAnimationEnd
 * disables the Animator, hides the text, background and itself, then tells SplashCustomer the
 * animation is complete.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoAnimationScript : MonoBehaviour
{
	public SplashCustomer splashCustomer;
	public Text copyrightText;
	public GameObject backgroundPanel;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Animate ()
	{
		backgroundPanel.SetActive (true);
		GetComponent<Animator> ().enabled = true;
	}

	public void ShowText ()
	{
		copyrightText.gameObject.SetActive (true);
	}

	public void OnAnimationEnd ()
	{
		GetComponent<Animator> ().enabled = false;

		copyrightText.gameObject.SetActive (false);
		backgroundPanel.SetActive (false);
		splashCustomer.AnimationComplete ();
		this.gameObject.SetActive (false);
	}
}
