/*
 * Holds a building tile's floor transforms. Init hides every decal child on each floor, then
 * enables one child per floor at an index taken from GameSettings.GetRandomIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class MidBuildingTileController : MonoBehaviour {

	public Transform xLeft;
	public Transform xRight;
	public List<Transform> floors = new List<Transform>();

	public int idSelf = -1;

	public void Init(){
		ShowRandomDecals ();
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Reorders floors by world y. When a floor sits lower than the one before it, that floor moves
	/// to the front and the scan restarts. It stops once no floor is lower than its predecessor.
	/// </summary>
	void ValidateFloors(){
		if (floors.Count == 0) {
			Debug.LogError ("floors are not set!");
			return;
		}

		for (int i = 0; i < floors.Count; i++) {
			if (i > 0) {
				if (floors [i - 1].position.y > floors [i].position.y) {
					Transform t = floors [i];
					floors.Remove (t);
					floors.Insert (0, t);
					i = 0;
				}
			}
		}
	}

	public void ShowRandomDecals(){
		for (int i = 0; i < floors.Count; i++) {
			if (floors[i].childCount > 0) {
				for (int j = 0; j < floors[i].childCount; j++) {
					floors[i].GetChild(j).gameObject.SetActive(false);
				}
			}
		}
		// The index comes from GameSettings, not from childCount, so every floor with decals needs
		// more children than any index it can return.
		for (int i = 0; i < floors.Count; i++) {
			if (floors[i].childCount > 0) {
				floors[i].GetChild(Singleton<GameSettings>.Instance.GetRandomIndex()).gameObject.SetActive(true);
			}
		}
	}
}
