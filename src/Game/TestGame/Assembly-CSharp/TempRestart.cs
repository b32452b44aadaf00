/*
 * Reloads the active scene by build index and resets time scale to normal.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TempRestart : MonoBehaviour
{
	public void Restart(){
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
		Time.timeScale = 1.0f;
	}
}
