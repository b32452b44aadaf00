/*
 * Pulses the shield sprite's alpha between glowMinOpacity and glowMaxOpacity at glowSpeed per
 * second, reversing at each limit. For example, with min 0.3, max 0.8 and speed 1, each half-cycle
 * takes about 0.5 s. The sprite is fetched in OnEnable, which Unity runs before the first Update.
 */
using UnityEngine;

public class PlayerShield : MonoBehaviour {

	tk2dSprite sprite;

	enum GLOW
	{
		fadeIn,
		fadeOut
	}

	GLOW glow;

	void Start () {
		
	}
	
	void Update () {
		
		OpacityTick();
		
	}

	void OnEnable()
	{
		sprite = GetComponent<tk2dSprite>();
	}

	void OpacityTick()
	{
		// Alpha values beyond a limit snap back to that limit when the direction changes.
		if (glow == GLOW.fadeIn) 
		{
			if (sprite.color.a < GameSettings.Instance.glowMaxOpacity)
			{
				var color = new Color(sprite.color.r, sprite.color.g, sprite.color.b,
					sprite.color.a + Time.deltaTime * GameSettings.Instance.glowSpeed);
				sprite.color = color;
			} else if(sprite.color.a >= GameSettings.Instance.glowMaxOpacity)
			{
				var color = new Color(sprite.color.r, sprite.color.g, sprite.color.b,
					GameSettings.Instance.glowMaxOpacity);
				sprite.color = color;
				glow = GLOW.fadeOut;
			}
		} else if(glow == GLOW.fadeOut)
		{
			if(sprite.color.a > GameSettings.Instance.glowMinOpacity)
			{
				var color = new Color(sprite.color.r, sprite.color.g, sprite.color.b,
					sprite.color.a - Time.deltaTime * GameSettings.Instance.glowSpeed);
				sprite.color = color;
			} else if(sprite.color.a <= GameSettings.Instance.glowMinOpacity)
			{
				var color = new Color(sprite.color.r, sprite.color.g, sprite.color.b,
					GameSettings.Instance.glowMinOpacity);
				sprite.color = color;
				glow = GLOW.fadeIn;
			}
		}
	}
}
