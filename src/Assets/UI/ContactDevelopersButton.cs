using UnityEngine;

public class ContactDevelopersButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Hands the link to the platform's default URL handler.
	/// </summary>
	public void OnClick() {
		Application.OpenURL ("http://studio.example/");
	}
}
