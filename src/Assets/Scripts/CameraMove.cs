using UnityEngine;
using System.Collections.Generic;

public class CameraMove : MonoBehaviour {

	public GameObject charSelect_UI;
	public CharSelectionPanel selectionPanel;
	public GameObject burgerShopPanel;
	public List<GameObject> mainBuildingTiles = new List<GameObject> ();

	Player player;
	float yOffset;
	float yTarget;

	public void Init () {
		yTarget = transform.position.y;
		for (int i = 0; i < mainBuildingTiles.Count; i++) {
			HorseController horse = mainBuildingTiles [i].GetComponent<HorseController> ();
			if (horse != null) {
				horse.HideHorse ();
				horse.RandomShowHorse ();
			}
		}
	}

	public void SetPlayer (Player p) {
		if (player == null) {
			yOffset = transform.position.y - p.currentLevel.transform.position.y;
		}
		player = p;
	}

	// the camera climbs until the player's floor sits where the first floor sat
	public void UpdateMoveCamera () {
		yTarget = player.currentLevel.transform.position.y + yOffset;
	}

	void Update () {
		float yBehind = yTarget - transform.position.y;
		if (yBehind > 0) {
			float speed = Mathf.Clamp (yBehind * GameSettings.Instance.cameraSpeedMin, GameSettings.Instance.cameraSpeedMin, GameSettings.Instance.cameraSpeedMax);
			transform.position += new Vector3 (0, Mathf.Min (speed * Time.deltaTime, yBehind), 0);
		}
	}
}
