using UnityEngine;

public class QuestionButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Opens help without vibration or any state change; CloseHelpPanel hides it.
	/// </summary>
	public void OnClick() {
		Singleton<GUIController>.Instance.ShowHelpPanel ();
	}
}
