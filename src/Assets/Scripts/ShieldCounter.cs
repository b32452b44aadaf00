/*
 * Counts levels gained without a shield, lighting one glow child per level, and grants a shield
 * when the last glow lights. Init gathers the children into allGlows without duplicates. A
 * levelsUp of -1 means no glow is lit.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShieldCounter : MonoBehaviour {

	public Player player;
	public List<GameObject> allGlows;

	int levelsUp = -1;

	public enum GLOW_STATE 
	{
		shielded,
		glowling,
		idle
	}

	GLOW_STATE _glowState = GLOW_STATE.idle;
	public GLOW_STATE glowState
	{
		get { return _glowState; }
		private set { _glowState = value; }
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Init()
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			if(!allGlows.Contains(transform.GetChild(i).gameObject))
			{
				allGlows.Add(transform.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// With 3 glows: from idle, the call switches to glowling and runs again, and levelsUp 0 lights
	/// glow 0; the next calls light 1, then reach Count-1, fade all out, call SetShield and reset.
	/// Nothing happens while the player is shielded or while in the shielded state.
	/// </summary>
	public void IncreaseCounterByOne()
	{
		if (glowState == GLOW_STATE.glowling) 
		{
			if (!player.isShielded) 
			{
				levelsUp++;
				if (levelsUp < allGlows.Count - 1) 
				{
					allGlows[levelsUp].SetActive(true);
					allGlows[levelsUp].GetComponent<GlowlingSphere>().state = GlowlingSphere.STATE.fadingOut;
				} else if (levelsUp == allGlows.Count - 1) {
					allGlows[levelsUp].SetActive(true);

					for (int i = 0; i < allGlows.Count; i++) 
					{
						allGlows[i].SetActive(true);
						allGlows[i].GetComponent<GlowlingSphere>().StartFinalFade();
					}

					player.SetShield(true);

					glowState = GLOW_STATE.shielded;
					levelsUp = -1;
				}
			}
		} else if (glowState == GLOW_STATE.idle) 
		{
			glowState = GLOW_STATE.glowling;
			IncreaseCounterByOne();
		}
	}

	/// <summary>
	/// Hides every glow and returns to idle, so counting restarts from the next gain.
	/// </summary>
	public void SetIdle()
	{
		glowState = GLOW_STATE.idle;

		for (int i = 0; i < allGlows.Count; i++) 
		{
			allGlows[i].SetActive(false);
		}
	}

	/// <summary>
	/// Glows that are lit fade out from their current alpha; the glow state is left unchanged.
	/// </summary>
	public void OnShieldPickUp()
	{
		levelsUp = -1;
		for (int i = 0; i < allGlows.Count; i++) 
		{
			if (allGlows[i].activeSelf) 
			{
				var star = allGlows[i].GetComponent<GlowlingSphere>();
				star.StartFinalFade(star.sprite.color.a);
			}
		}
	}

	/// <summary>
	/// Hides the lit glows at once and resets the count.
	/// </summary>
	public void FadeAllInstantly()
	{
		levelsUp = -1;
		for (int i = 0; i < allGlows.Count; i++) 
		{
			if (allGlows[i].activeSelf) 
			{
				allGlows[i].SetActive(false);
			}
		}
	}

}
