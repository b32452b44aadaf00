using UnityEngine;

public class SplashCalvivan : MonoBehaviour
{
	public SplashScreen splashScreen;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
