using UnityEngine;

public class RateUsButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

   /// <summary>
   /// Opens the rate dialog through the Integrator singleton.
   /// </summary>
   public void OnClick() {
      Singleton<Integrator>.Instance.RateUs();
   }
}
