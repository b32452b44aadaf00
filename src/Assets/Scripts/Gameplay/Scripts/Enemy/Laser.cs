/*
 * Runs a laser through a repeating cycle of four states, one step per Update. While poweringUp it
 * raises the alpha of both side sprites; at full alpha it activates the beam and its collider, and
 * plays a sound if it is in the vertical view. While shooting it keeps the beam level with the
 * left sprite for laserShootingDuration. While coolingDown it fades both sprites to zero. While
 * idle it waits a random time before powering up again. All rates and durations come from
 * GameSettings.
 */
using UnityEngine;

public class Laser : MonoBehaviour 
{
	// ================================================================================
	///Enum
	public enum LASER_STATE
	{
		poweringUp,
		shooting,
		coolingDown,
		idle
	}
	// ================================================================================
	///Public variables
	public SpriteRenderer laserSpriteLeft;
	public SpriteRenderer laserSpriteRight;
	public GameObject laserBeam;
	public Laser.LASER_STATE laser_state = Laser.LASER_STATE.idle;

	// ================================================================================
	///Private variables
	private float targetIdle;
	/// <summary>
	/// Seconds spent in the current idle; it is compared against targetIdle.
	/// </summary>
	private float realIdle;
	private float shootingTime;

	// ================================================================================
	///Unity Interface
	// Use this for initialization
	void Start () 
	{
		// The beam collider stays off until the first power-up completes.
		laserBeam.GetComponent<BoxCollider2D>().enabled = false;
	}

	void Update () 
	{
		LaserTick();
	}

	// ================================================================================
	///Private
	private void LaserTick()
	{
		if(laser_state == LASER_STATE.poweringUp)
		{
			// Both sprites get a value derived from the left sprite's alpha, so the two stay in
			// step.
			float newAlpha = laserSpriteLeft.color.a + Singleton<GameSettings>.Instance.laserAmplifySpeed*Time.deltaTime;
			laserSpriteLeft.color = new Color(laserSpriteLeft.color.r,laserSpriteLeft.color.g,laserSpriteLeft.color.b,newAlpha);
			laserSpriteRight.color = new Color(laserSpriteRight.color.r,laserSpriteRight.color.g,laserSpriteRight.color.b,newAlpha);

			if(laserSpriteLeft.color.a >= 1 ||laserSpriteRight.color.a >=1)
			{//powered Up. Start shoot
				laserSpriteLeft.color = new Color(laserSpriteLeft.color.r,laserSpriteLeft.color.g,laserSpriteLeft.color.b,1);
				laserSpriteRight.color = new Color(laserSpriteRight.color.r,laserSpriteRight.color.g,laserSpriteRight.color.b,1);
				laser_state = LASER_STATE.shooting;
				laserBeam.GetComponent<BoxCollider2D>().enabled = true;
				float top = Camera.main.ViewportToWorldPoint(new Vector2(0.5f,1f)).y;
				float bot = Camera.main.ViewportToWorldPoint(new Vector2(0.5f,0f)).y;
				if(transform.position.y < top)
				{
					if(transform.position.y > bot)
					{
						// Called only when the laser's y is strictly inside the view.
						SoundController.PlayLaserShootSound(this);
					}
				}
				shootingTime =0f;
				laserBeam.SetActive(true);
			}
		}
		else if(laser_state == LASER_STATE.shooting)//handle shooting
		{
			// Only y is copied from the left sprite, so the beam keeps its own x and z.
			laserBeam.transform.position = new Vector3(laserBeam.transform.position.x,laserSpriteLeft.transform.position.y,laserBeam.transform.position.z);
			shootingTime+=Time.deltaTime;
			if(shootingTime>=Singleton<GameSettings>.Instance.laserShootingDuration)
			{//Stop shooting
				laserBeam.SetActive(false);
				shootingTime = 0;
				laserBeam.GetComponent<BoxCollider2D>().enabled = false;
				laser_state = LASER_STATE.coolingDown;
			}
		}
		else if(laser_state == LASER_STATE.coolingDown)
		{//Handle cooldown
			float newAlpha = laserSpriteLeft.color.a - Singleton<GameSettings>.Instance.laserCooldownSpeed*Time.deltaTime;
			laserSpriteLeft.color = new Color(laserSpriteLeft.color.r,laserSpriteLeft.color.g,laserSpriteLeft.color.b,newAlpha);
			laserSpriteRight.color = new Color(laserSpriteRight.color.r,laserSpriteRight.color.g,laserSpriteRight.color.b,newAlpha);

			if(laserSpriteLeft.color.a <= 0 || laserSpriteRight.color.a <=0)
			{//cooled done.
				laserSpriteLeft.color = new Color(laserSpriteLeft.color.r,laserSpriteLeft.color.g,laserSpriteLeft.color.b,0);
				laserSpriteRight.color = new Color(laserSpriteRight.color.r,laserSpriteRight.color.g,laserSpriteRight.color.b,0);
				// A new wait is drawn on every cooldown. Until the first draw, targetIdle is 0, so
				// an idle laser powers up on its next frame.
				targetIdle = Random.Range(Singleton<GameSettings>.Instance.laserIdleTimeMin,Singleton<GameSettings>.Instance.laserIdleTimeMax);
				realIdle = 0;
				laser_state = LASER_STATE.idle;
			}
		}
		else if(laser_state == LASER_STATE.idle)
		{//Idle
			realIdle+=Time.deltaTime;
			if(realIdle>=targetIdle)
			{//enough idling, power up agn
				laser_state = LASER_STATE.poweringUp;
			}
		}
	}
}
