using UnityEngine;

public class FlipperHorizontal : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

   /// <summary>
   /// Mirrors the sprite on x with even odds; does nothing when no tk2dSprite is attached.
   /// </summary>
   public void RandomFlip() {
      if (Random.value > 0.5f && GetComponent<tk2dSprite>() != null) {
         Vector3 scale = GetComponent<tk2dSprite>().scale;
         GetComponent<tk2dSprite>().scale = new Vector3(-1.0f * scale.x, scale.y, scale.z);
      }
   }
}
