/*
 * Init does nothing; Vibrate passes straight to Handheld.Vibrate.
 */
using UnityEngine;

public static class VibroController {

	public static void Init () {
	}

	public static void Vibrate () {
		Handheld.Vibrate ();
	}
}
