/*
 * Holds one level: its id, its enemy controller, its power-ups and several decoration variants,
 * with one variant shown at a time. The manager picks the variant with ShowRandomDecorations.
 * SwitchDecorations moves the front-layer parts of that variant to another z, and
 * RestoreDecorations moves them back. The level also supplies random x positions inside horizontal
 * bands of the camera view.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level : MonoBehaviour {

   public EnemyController enemyController;
   public Transform decoration;
   public List<GameObject> powerups = new List<GameObject>();
   /// <summary>
   /// Parts moved by SwitchDecorations, kept so RestoreDecorations can put them back.
   /// </summary>
   private List<Transform> switchedDcorations = new List<Transform>();
   private bool isSwitched = false;
   /// <summary>
   /// -1 means no id has been assigned yet; GetId logs an error in that case.
   /// </summary>
   public int id = -1;
   
   private float xRight;
   private float xLeft;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

   public void Init(int number) {
      id = number;
      enemyController.gameObject.SetActive(true);
   }

   public int GetId() {
      if (id == -1) {
         Debug.LogError("not initialized floor ID !!!");
      }
      return id;
   }

   /// <summary>
   /// Hides every variant, then shows a random variant whose child index is not in
   /// restrictedIndexes. If every index is restricted, any index may be chosen. With no children it
   /// returns -1. Example: with 4 variants and restrictions {0, 2}, the result is 1 or 3.
   /// </summary>
   public int ShowRandomDecorations(List<int> restrictedIndexes) {
      List<int> allowedDecorations = new List<int>();
      if (decoration.childCount > 0) {
         for (int i = 0; i < decoration.childCount; i++) {
            decoration.GetChild(i).gameObject.SetActive(false);
            if (!restrictedIndexes.Contains(i)) {
               allowedDecorations.Add(i);
            }
         }
      }
      
      int index = -1;
      if (decoration.childCount > 0) {
         index = allowedDecorations.Count > 0 ? allowedDecorations[Random.Range(0, allowedDecorations.Count)] : Random.Range(0, decoration.childCount);
         decoration.GetChild(index).gameObject.SetActive(true);
      }
      return index;
   }

   public bool IsSwitched() {
      return isSwitched;
   }

   public void SwitchDecorations() {
      GameObject shownDecoration = null;
      for (int i = 0; i < decoration.childCount; i++) {
         if (decoration.GetChild(i).gameObject.activeSelf) {
            shownDecoration = decoration.GetChild(i).gameObject;
         }
      }
      if (shownDecoration != null) {
         List<Transform> objs = new List<Transform>();
         for (int i = 0; i < shownDecoration.transform.childCount; i++) {
            objs.Add(shownDecoration.transform.GetChild(i));
         }
         for (int i = 0; i < objs.Count; i++) {
            // Only parts whose z equals the settings' front z exactly are moved and recorded;
            // parts on other layers stay put.
            if (objs[i].position.z == Singleton<GameSettings>.Instance.zFront) {
               objs[i].position = new Vector3(objs[i].position.x, objs[i].position.y, 305f);
               switchedDcorations.Add(objs[i]);
            }
         }
      }
      
      isSwitched = true;
   }

   /// <summary>
   /// Puts each recorded part back at the front z and empties the record, so a second call does
   /// nothing.
   /// </summary>
   public void RestoreDecorations() {
      for (int i = 0; i < switchedDcorations.Count; i++) {
         switchedDcorations[i].transform.position = new Vector3(switchedDcorations[i].transform.position.x, switchedDcorations[i].transform.position.y, Singleton<GameSettings>.Instance.zFront);
      }
      switchedDcorations.Clear();
      isSwitched = false;
   }

   /// <summary>
   /// Converts the 5%–95% viewport band to world x once and caches it. A zero or collapsed range
   /// counts as not yet cached and is computed again.
   /// </summary>
   public float GetRandomX() {
      if (xLeft == xRight || xLeft == 0 || xRight == 0) {
         Vector3 min = Camera.main.ViewportToWorldPoint(new Vector3(0.05f, this.transform.position.y, this.transform.position.z));
         Vector3 max = Camera.main.ViewportToWorldPoint(new Vector3(0.95f, this.transform.position.y, this.transform.position.z));
         xLeft = min.x;
         xRight = max.x;
      }
      return Random.Range(xLeft, xRight);
   }

   /// <summary>
   /// Unlike GetRandomX, this band comes from the settings and is recomputed on every call.
   /// </summary>
   public float GetRandomPowerUpX() {
      Vector3 min = Camera.main.ViewportToWorldPoint(new Vector3(Singleton<GameSettings>.Instance.xMinPowerUpViewport, this.transform.position.y, this.transform.position.z));
      Vector3 max = Camera.main.ViewportToWorldPoint(new Vector3(Singleton<GameSettings>.Instance.xMaxPowerUpViewport, this.transform.position.y, this.transform.position.z));
      return Random.Range(min.x, max.x);
   }
}
