/*
 * Runs an enemy's death sequence. DieEnemy activates one of the effects objects, chosen at random,
 * and records a real-time start. Each frame in the dying stage, DyingTick hides the MeshRenderer
 * after 0.25 s, and after deathDuration it deactivates the effect and the enemy's GameObject.
 * OnEnable sets the stage back to alive and shows the mesh again, so the object can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy effect handling.
/// </summary>
public class EnemyEffect : MonoBehaviour 
{
	// ================================================================================
	///Enum
	/// <summary>
	/// Lifestage.
	/// </summary>
	private enum LIFESTAGE
	{
		alive,
		dying,
		dead
	}
	// ================================================================================
	///Public Variables
	public List<GameObject> effects = new List<GameObject>();

	// ================================================================================
	///Private Variables
	private LIFESTAGE lifestage;
	/// <summary>
	/// Taken from realtimeSinceStartup, so the death timing ignores Time.timeScale.
	/// </summary>
	private float deathTime;
	private GameObject deathEffect;

	// ================================================================================
	///Unity Interface
	private void Start()
	{
	}

	private void Update()
	{
		if(lifestage == LIFESTAGE.dying)
		{//When sprite is transforming.
			DyingTick();
		}
	}
	
	// ================================================================================
	///Public
	public void DieEnemy()
	{
		lifestage = LIFESTAGE.dying;
		deathEffect = effects[Random.Range(0,effects.Count)];
		deathEffect.SetActive(true);
		deathTime = Time.realtimeSinceStartup;
	}
	// ================================================================================
	///Private
	private void DyingTick()
	{
		// Example: with a deathDuration of 1, the mesh is hidden from 0.25 s and the object is
		// switched off at 1 s.
		if(Time.realtimeSinceStartup-deathTime >= 0.25f)
		{
			MeshRenderer mesh = GetComponent<MeshRenderer>();
			mesh.enabled = false;
		}
		if(Time.realtimeSinceStartup-deathTime >= Singleton<GameSettings>.Instance.deathDuration)
		{
			deathEffect.SetActive(false);
			lifestage = LIFESTAGE.dead;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Called after SetActive(true)
	/// </summary>
	private void OnEnable()
	{
		lifestage = LIFESTAGE.alive;
		MeshRenderer mesh = GetComponent<MeshRenderer>();
		mesh.enabled = true;
	}
}
