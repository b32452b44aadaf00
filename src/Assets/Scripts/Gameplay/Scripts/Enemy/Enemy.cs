/*
 * Moves an enemy sideways each frame while its status is active, using world-space x bounds taken
 * from the main camera's viewport. Chef, Fat and Pizzan walk back and forth between 5% and 95% of
 * the viewport width and mirror their sprite at each edge. CoolCop gets bounds just off-screen at
 * -5% and 105%, starts at one of them at random, and wraps to the opposite edge instead of
 * turning. OnEnable runs before Start on the first enable, reactivates the enemy and may randomize
 * its direction, position and, for Pizzan, its speed from GameSettings. EnemyController also flips
 * runDirection and the sprite scale from outside.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	// ================================================================================
	///Enums
	/// <summary>
	/// Enemy type.
	/// </summary>
	public enum ENEMY_TYPE 
	{
		CoolCop,
		Fat,
		Pizzan,
		Chef,
		Other
	}

	/// <summary>
	/// Status.
	/// </summary>
	public enum STATUS
	{
		active,
		inactive
	}

	// ================================================================================
	///Public Variables
	/// <summary>
	/// Type of current enemy.
	/// </summary>
	public Enemy.ENEMY_TYPE enemy_Type;

	/// <summary>
	/// Status of current enemy.
	/// </summary>
	public Enemy.STATUS status;

	// ================================================================================
	///Private Variables
	private Laser laser;
	/// <summary>
	/// Signed speed in world units per second: a positive value moves right, a negative value moves
	/// left, and zero leaves the enemy still.
	/// </summary>
	public float runDirection;
	private float xLeft;
	private float xRight;
	/// <summary>
	/// Random x between the bounds, chosen in SetBoudaries; OnEnable uses it as the start position
	/// when it turns a walker to face left.
	/// </summary>
	private float xRandom;

	// ================================================================================
	///Unity Interface
	private void Start()
	{
		// CoolCop needs off-screen bounds and a spawn edge; every other type uses the on-screen
		// walking bounds.
		if(enemy_Type != Enemy.ENEMY_TYPE.CoolCop)
		{
			SetBoudaries();
		}
		else
		{
			SpawnCoolCop();
		}
		// Put the attached laser, if there is one, into poweringUp so it starts charging at once
		// instead of waiting out its idle default.
		laser = GetComponent<Laser>();
		if(laser!=null)
		{
			laser.laser_state = Laser.LASER_STATE.poweringUp;
		}
	}

	private void Update()
	{
		if(status==STATUS.active)
		{
			if(enemy_Type==ENEMY_TYPE.Chef || enemy_Type==ENEMY_TYPE.Fat || enemy_Type==ENEMY_TYPE.Pizzan)
			{
				Run();
			}
			else if(enemy_Type==ENEMY_TYPE.CoolCop)
			{
				// The threshold is the world y at 99% of screen height, so the cop only starts
				// moving once it is at or below the top of the view.
				if(transform.position.y <= Camera.main.ViewportToWorldPoint(new Vector2(0.5f,0.99f)).y)
				{//Start Cool Cop peeking when it comes into view.
					MoveCop();
				}
			}
		}
	}

	// ================================================================================
	///Public
	public void Stop()
	{
		status = STATUS.inactive;
	}

	// ================================================================================
	///Private
	private void Run()
	{
		// Example: with runDirection 2 and a 0.02 s frame the enemy moves 0.04 units. The frame it
		// reaches a bound it does not move; it only mirrors its scale and negates runDirection, so
		// it may end up past the bound by up to one step.
		if(runDirection>0)//Going Right
		{
			if(transform.position.x < xRight)
			{
				transform.position += new Vector3(runDirection*Time.deltaTime,0,0);
			}
			else
			{//Change direction
				transform.localScale = new Vector3(-transform.localScale.x,transform.localScale.y,transform.localScale.z);
				runDirection*=-1;
			}
		}
		else if(runDirection<0)//Going Left
		{
			if(transform.position.x > xLeft)
			{
				transform.position += new Vector3(runDirection*Time.deltaTime,0,0);
			}
			else
			{//Change direction
				transform.localScale = new Vector3(-transform.localScale.x,transform.localScale.y,transform.localScale.z);
				runDirection*=-1;
			}
		}
	}

	/// <summary>
	/// Chooses a spawn edge with 50% odds and makes runDirection point inward. It sets the scale to
	/// plus or minus one on x, so any other scale on the object is replaced.
	/// </summary>
	private void SpawnCoolCop()
	{
		Vector3 left = Camera.main.ViewportToWorldPoint(new Vector3(-0.05f,transform.position.y,transform.position.z));
		Vector3 right = Camera.main.ViewportToWorldPoint(new Vector3(1.05f,transform.position.y,transform.position.z));
		xLeft = left.x;
		xRight = right.x;
		if(Random.value > 0.5f)
		{
			transform.position = new Vector3(xRight,transform.position.y,transform.position.z);
		}
		else
		{
			transform.position = new Vector3(xLeft,transform.position.y,transform.position.z);
		}
		if(transform.position.x >= xRight)
		{
			if(runDirection>0)
			{
				runDirection *=-1;
			}
			transform.localScale = new Vector3(1,1,1);
		}
		else if(transform.position.x <= xLeft)
		{
			if(runDirection<0)
			{
				runDirection *=-1;
			}
			transform.localScale = new Vector3(-1,1,1);
		}
	}

	/// <summary>
	/// Unlike Run, reaching a bound moves the cop to the opposite bound and keeps runDirection
	/// unchanged, so it crosses the screen again in the same direction.
	/// </summary>
	private void MoveCop()
	{
		if(runDirection>0)//Going Right
		{
			if(transform.position.x < xRight)
			{
				transform.position += new Vector3(runDirection*Time.deltaTime,0,0);
			}
			else
			{//Goes to left most.
				transform.position = new Vector3(xLeft,transform.position.y,transform.position.z);
				float top = Camera.main.ViewportToWorldPoint(new Vector2(0.5f,1f)).y;
				float bot = Camera.main.ViewportToWorldPoint(new Vector2(0.5f,0f)).y;
				// The sound plays only when the cop's y lies strictly between the bottom and the
				// top of the view.
				if(transform.position.y < top)
				{
					if(transform.position.y > bot)
					{
						SoundController.PlayCoolCopSound(this);
					}
				}
			}
		}
		else if(runDirection<0)//Going Left
		{
			if(transform.position.x > xLeft)
			{
				transform.position += new Vector3(runDirection*Time.deltaTime,0,0);
			}
			else
			{//Goes to right most.
				transform.position = new Vector3(xRight,transform.position.y,transform.position.z);
				float top = Camera.main.ViewportToWorldPoint(new Vector2(0.5f,1f)).y;
				float bot = Camera.main.ViewportToWorldPoint(new Vector2(0.5f,0f)).y;
				if(transform.position.y < top)
				{
					if(transform.position.y > bot)
					{
						SoundController.PlayCoolCopSound(this);
					}
				}
			}
		}
	}

	private void SetBoudaries()
	{
		Vector3 left = Camera.main.ViewportToWorldPoint(new Vector3(0.05f,transform.position.y,transform.position.z));
		Vector3 right = Camera.main.ViewportToWorldPoint(new Vector3(0.95f,transform.position.y,transform.position.z));
		xLeft = left.x;
		xRight = right.x;
		// xRandom is used by OnEnable only, to place a walker that has been turned to face left.
		xRandom = Random.Range(xLeft,xRight);
	}

	/// <summary>
	/// Called every time when re-enabled
	/// </summary>
	private void OnEnable()
	{
		status = Enemy.STATUS.active;
		// Only Chef, Fat and Pizzan turn around, each with a 50% chance. Otherwise their
		// direction, scale and position stay as they were before the object was enabled.
		if(enemy_Type!=ENEMY_TYPE.CoolCop && enemy_Type!=ENEMY_TYPE.Other)
		{
			if(Random.value<0.5f)
			{//Initial Going Left
				SetBoudaries();
				runDirection*=-1;
				transform.localScale = new Vector3(-transform.localScale.x,transform.localScale.y,transform.localScale.z);
				transform.position = new Vector3(xRandom,transform.position.y,transform.position.z);
			}
		}
		// Only the speed is randomized here; the sign, and so the direction set just above, is
		// kept.
		if(enemy_Type==ENEMY_TYPE.Pizzan)
		{//randomize pizzan speed.
			if(runDirection <0)
			{
				runDirection = -1f * Random.Range(Singleton<GameSettings>.Instance.pizzanSpeedMin,Singleton<GameSettings>.Instance.pizzanSpeedMax);
			}
			else
			{
				runDirection = Random.Range(Singleton<GameSettings>.Instance.pizzanSpeedMin,Singleton<GameSettings>.Instance.pizzanSpeedMax);
			}
		}
	}
}
