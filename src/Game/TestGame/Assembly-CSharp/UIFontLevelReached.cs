/*
 * Sizes the text from screen height: at 1920 px, floor((1080-314)/10)+40 = 116.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFontLevelReached : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		float height = Screen.height * 9f / 16f;
		GetComponent<Text> ().fontSize = Mathf.FloorToInt((height - 314) / 10) + 40;
	}
}
