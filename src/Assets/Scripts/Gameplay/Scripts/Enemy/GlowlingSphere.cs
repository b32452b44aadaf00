/*
 * Animates the alpha of a tk2d sprite. In the fadingOut and lightingUp states it pulses between
 * lowestOpacity and 1 at fadeSpeed per second, switching state at each end. In the final state it
 * fades to zero, returns to idle and deactivates its GameObject. Idle leaves the alpha untouched.
 * The sprite is fetched on every enable, so the property is only valid after OnEnable has run, and
 * callers start the fade through StartFinalFade.
 */
using UnityEngine;

public class GlowlingSphere : MonoBehaviour 
{
	// ================================================================================
	///Enum
	/// <summary>
	/// STATE.
	/// </summary>
	public enum STATE
	{
		idle,
		fadingOut,
		lightingUp,
		final
	}
	// ================================================================================
	///Private Variables
	private tk2dSprite _sprite;

	// ================================================================================
	///Public Variables
	public GlowlingSphere.STATE state;
	
	// ================================================================================
	///Properties
	/// <summary>
	/// Gets the sprite.
	/// </summary>
	/// <value>The sprite.</value>
	public tk2dSprite sprite
	{
		get
		{
			return _sprite;
		}
	}

	// ================================================================================
	///Unity Interface
	private void OnEnable()
	{
		_sprite = GetComponent<tk2dSprite>();
	}
	private void Update()
	{
		if(state!=STATE.idle && state != STATE.final)
		{
			GlowlingTick();
		}
		else if(state == STATE.final)
		{
			FinalFadeOutTick();
		}	
	}
	// ================================================================================
	///Public
	/// <summary>
	/// Starts the final fade.
	/// </summary>
	public void StartFinalFade(float initialAlpha)
	{
		// The fade starts from initialAlpha, not from the current alpha. Example: with fadeSpeed 2
		// and an initialAlpha of 1, the sprite is gone in about 0.5 s.
		state = STATE.final;
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,initialAlpha);
	}
	/// <summary>
	/// Starts the final fade.
	/// </summary>
	public void StartFinalFade()
	{
		StartFinalFade(1);
	}

	// ================================================================================
	///Private
	/// Handles the glowling 
	private void GlowlingTick()
	{
		if(state == STATE.fadingOut)
		{
			// Example: with fadeSpeed 1.4 and lowestOpacity 0.3, each half of the pulse takes
			// about 0.5 s. The alpha is clamped at each end so overshoot does not build up.
			sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,sprite.color.a - Singleton<GameSettings>.Instance.fadeSpeed*Time.deltaTime);
			if(sprite.color.a <= Singleton<GameSettings>.Instance.lowestOpacity)
			{
				sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,Singleton<GameSettings>.Instance.lowestOpacity);
				state = STATE.lightingUp;
			}
		}
		else if(state == STATE.lightingUp)
		{
			sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,sprite.color.a + Singleton<GameSettings>.Instance.fadeSpeed*Time.deltaTime);
			if(sprite.color.a >=1)
			{
				sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,1);
				state = STATE.fadingOut;
			}
		}
	}

	private void FinalFadeOutTick()
	{
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,sprite.color.a - Singleton<GameSettings>.Instance.fadeSpeed*Time.deltaTime);
		if(sprite.color.a <= 0)
		{
			sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,0);
			// Resetting to idle means that enabling the object again shows it without any pulse
			// until the state is changed from outside.
			state = STATE.idle;
			gameObject.SetActive(false);
		}
	}
	
}
