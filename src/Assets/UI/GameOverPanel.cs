using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour {

	public Text gameOverHiscore;
	public Text hiscoreValue;

	float timeOfEnable;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Refreshed on every activation; the value shown is the levels-reached count.
	/// </summary>
	void OnEnable() {
		gameOverHiscore.text = "Your Score ";
		hiscoreValue.text = Singleton <GameDB>.Instance.GetLevelsReached ().ToString ();
	}
}
