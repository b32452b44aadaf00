/*
 * Vibrates the device, then opens the share dialog through Integrator.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour {

   public void OnClick() {
      VibroController.Vibrate();
      Singleton<Integrator>.Instance.Share();
   }
}
