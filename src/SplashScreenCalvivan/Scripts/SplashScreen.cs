/*
 * Sequences the splash screens. After the built-in Unity splash ends, it activates the customer
 * splash, whose completion calls StartCalvivan. That shows splashScreenCalvivan, enables its
 * renderer 0.1 s later and loads the Game scene after 2 s. Audio plays only when SFXOFF is not 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
	public enum States{
		Unity,
		Customer,
		Calvivan
	}

	private States state = States.Unity;

	public GameObject splashScreenCalvivan;
	public GameObject splashScreenCustomer;

	private float timeSceneStart;
	private float durationCalvivanSec = 2.0f;

	private float rendererDelay = 0.1f;
	private float rndStampStart = -1;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// This branch runs once, because state moves to Customer and nothing here sets it back to
		// Unity.
		if ((state == States.Unity) && !Application.isShowingSplashScreen) {
			state = States.Customer;
			splashScreenCustomer.SetActive (true);
			if (PlayerPrefs.GetInt ("SFXOFF") != 1) {
				splashScreenCustomer.GetComponent<AudioSource> ().Play ();
			}
		} else if (state == States.Calvivan) {
			if (Time.time - rndStampStart >= rendererDelay) {
				splashScreenCalvivan.GetComponent<MeshRenderer> ().enabled = true;
			}

			if (Time.time - timeSceneStart >= durationCalvivanSec) {
				SceneManager.LoadScene ("Game");
			}
		}
	}

	public void StartCalvivan(){
		state = States.Calvivan;

		Debug.Log ("--StartCalvivan--");
		splashScreenCustomer.SetActive (false);
		splashScreenCalvivan.SetActive(true);
		timeSceneStart = Time.time;
		if (PlayerPrefs.GetInt("SFXOFF") != 1) {
			splashScreenCalvivan.GetComponent<AudioSource> ().Play ();
		}
		splashScreenCalvivan.GetComponent<Animator> ().enabled = true;

		rndStampStart = Time.time;
	}
}
