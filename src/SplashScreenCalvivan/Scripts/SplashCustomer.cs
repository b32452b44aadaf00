using UnityEngine;

public class SplashCustomer : MonoBehaviour
{
	public SplashScreen splashScreen;
	public LogoAnimationScript logoAnimation;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Runs on every activation, so the logo animation restarts each time this object is shown.
	/// </summary>
	void OnEnable(){
		logoAnimation.gameObject.SetActive (true);
		logoAnimation.Animate();
	}

	/// <summary>
	/// Called by the logo when its animation ends; advances the splash sequence.
	/// </summary>
	public void AnimationComplete(){
		Debug.Log("--OnAnimationComplete--");
		splashScreen.StartCalvivan ();
	}
}
