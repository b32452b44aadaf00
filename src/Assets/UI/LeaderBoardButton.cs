/*
 * Vibrates, then asks the Integrator singleton to show the leaderboard.
 */
using UnityEngine;

public class LeaderBoardButton : MonoBehaviour {
	public void OnClick() {
		VibroController.Vibrate ();
		Singleton <Integrator>.Instance.ShowLeaderboard ();
	}
}
