/*
 * Lifts the camera toward a target height taken from the player's floor, and moves the building
 * tiles behind it up by a fixed fraction of each camera step, recycling the lowest tile to the
 * top. Init needs at least two tiles wired; SetPlayer must run before UpdateMoveCamera, which
 * reads the player's floor.
 */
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
	float tileSpacing;

	public void Init () {
		yTarget = transform.position.y;
		// The gap between the first two tiles, 6.4 in the built scene, is taken as the spacing of
		// all of them.
		tileSpacing = Mathf.Abs (mainBuildingTiles [1].transform.position.y - mainBuildingTiles [0].transform.position.y);
		for (int i = 0; i < mainBuildingTiles.Count; i++) {
			ShowRandomHorse (mainBuildingTiles [i]);
		}
	}

	void ShowRandomHorse (GameObject tile) {
		HorseController horse = tile.GetComponent<HorseController> ();
		if (horse != null) {
			horse.HideHorse ();
			horse.RandomShowHorse ();
		}
	}

	public void SetPlayer (Player p) {
		if (player == null) {
			// Only the first player fixes the offset, so later players keep the same framing.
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
			// Speed grows with the lag: with a cameraSpeedMin of 2, being 3 units behind gives 6
			// per second, held between the min and cameraSpeedMax.
			float speed = Mathf.Clamp (yBehind * GameSettings.Instance.cameraSpeedMin, GameSettings.Instance.cameraSpeedMin, GameSettings.Instance.cameraSpeedMax);
			// The step is capped at the remaining distance, so the camera never overshoots its
			// target.
			float step = Mathf.Min (speed * Time.deltaTime, yBehind);
			transform.position += new Vector3 (0, step, 0);
			MoveBuilding (step * GameSettings.Instance.mainBuildingMoveRatio);
		}
	}

	// the building behind climbs slower than the camera; a tile that drops below the view moves on top of the others
	void MoveBuilding (float step) {
		float bottom = GetComponent<Camera> ().ViewportToWorldPoint (Vector3.zero).y;
		for (int i = 0; i < mainBuildingTiles.Count; i++) {
			Transform tile = mainBuildingTiles [i].transform;
			tile.position += new Vector3 (0, step, 0);
			// A tile whose top, one spacing above its position, is below the view jumps up by
			// spacing × count (6.4 × 3 = 19.2) and gets new decals and a horse.
			if (tile.position.y + tileSpacing < bottom) {
				tile.position += new Vector3 (0, tileSpacing * mainBuildingTiles.Count, 0);
				tile.GetComponent<MidBuildingTileController> ().ShowRandomDecals ();
				ShowRandomHorse (tile.gameObject);
			}
		}
	}
}
