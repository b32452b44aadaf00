/*
 * Shows the horse with the chance set in the game settings, mirrors it half the time, and hides it
 * by stopping its animation and then deactivating it.
 */
using UnityEngine;

public class HorseController : MonoBehaviour {

   public HorseObject horseObject;
   
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

   public void RandomShowHorse() {
      if (Random.value < Singleton<GameSettings>.Instance.horse_probability) {
         horseObject.gameObject.SetActive(true);
         if (Random.value < 0.5f) {
            horseObject.Flip_X();
         }
         horseObject.StartAnimation();
      }
   }

   public void HideHorse() {
      horseObject.StopAnimation();
      horseObject.gameObject.SetActive(false);
   }


}
