/*
 * Drives one character that runs left and right between screen-edge bounds, jumps while the mouse
 * button is held, falls onto the level below, picks up powerups and dies on enemy contact. The
 * same component also serves as the follower: in follow it records the main player's positions and
 * replays them after a delay. When promoted, it goes through preborn, where Update drains the
 * leftover positions, and then BornAsPlayer. Two state variables work together: lifestage chooses
 * the Update branch, and States chooses the jump step inside alive. Init or SetFollowing must run
 * before Update, because they set anim and the bounds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class Player : MonoBehaviour
{
	
	public CameraMove cameraMove;
	public PlayerShield shieldBubble;
	public ShieldCounter shieldCounter;
	public Transform audioSources;

	public List<GameObject> effects = new List<GameObject>();

	/// <summary>
	/// Set when a shielded enemy hit happens on the ground and cleared when it happens mid-air; in
	/// FinishFall a level gain while it is false only sets it, so that gain does not count.
	/// </summary>
	bool isCounterEnabled;
	
	/// <summary>
	/// FIFO of world positions. In follow, one entry is added and, after dogDelay, one is removed
	/// each frame; in preborn, the remaining entries are consumed one per frame.
	/// </summary>
	[SerializeField]List<Vector3> points = new List<Vector3>();
	[SerializeField]LIFESTAGE _lifestage = LIFESTAGE.alive;	
	public LIFESTAGE lifestage
	{
		get {
			return _lifestage;
		}
		private set {
			_lifestage = value;
			if (_lifestage == LIFESTAGE.alive) 
			{
				if (name == "Dog" && PlayerController.Instance.dog == null) 
				{
				}
			}
		}
	}

	GameObject deathEffect;

	float deathTime;

	public Player playerMain; 
	public bool isImmortal;

	float timeStartFollowing;
	
	public enum LIFESTAGE
	{
		follow,
		preborn,
		alive,
		dying,
		dead
	}

	/// <summary>
	/// World x at 5% of the viewport width; Run turns around here.
	/// </summary>
	float _xLeft;
	public float xLeft {
		get { return _xLeft; }
		private set { _xLeft = value; }
	}

	/// <summary>
	/// World x at 95% of the viewport width.
	/// </summary>
	float _xRight;
	public float xRight {
		get { return _xRight; }
		private set { _xRight = value; }
	}

	// positive == right, negative == left
	[SerializeField]float _runDirection;
	public float runDirection {
		get { return _runDirection;	}
		private set { _runDirection = value; }
	}

	Enemy contactedEnemy;

	// jump, minjump and fall
	enum States
	{
		None,
		JumpUp,
		MinJump,
		JumpDown
	}
	
	[SerializeField]States state = States.None;
	/// <summary>
	/// Landing height for the current fall, taken from the level below when StartFalling runs.
	/// </summary>
	float yFloor;
	/// <summary>
	/// Top of the current jump: maxJumpHeight above the start position for a full jump, or
	/// minJumpHeight above currentLevel for a minimal one.
	/// </summary>
	float yCeiling;
	/// <summary>
	/// Levels above whose decorations were switched when the jump started; each is restored during
	/// the fall or on landing and then cleared.
	/// </summary>
	Level firstTarget;
	Level secondTarget;

	Animator anim;
	
	public Level currentLevel;
	public Level newLevel;

	public LevelReachedUI levelReached;

	void Start()
	{
		// Looks up the LevelReached child of the root Canvas by name; it must exist, or the
		// GetComponent call throws.
		levelReached = GameObject.Find("/Canvas").transform.FindChild("LevelReached").GetComponent<LevelReachedUI>();
		
		if (shieldCounter != null) 
		{
			shieldCounter.Init();
		}
	}

	/// <summary>
	/// Sets the main player up for Update: the run direction (starting rightward), the animator,
	/// the bounds and the level it stands on.
	/// </summary>
	public void Init()
	{
		runDirection = GameSettings.Instance.runSpeed;

		anim = GetComponent<Animator>();
		SetBoudaries();

		currentLevel = LevelManager.Instance.GetLevelBelow(transform);
	}

	public void InitAsDog()
	{
		// Preborn makes Update replay the remaining queued positions one per frame and then call
		// BornAsPlayer.
		lifestage = LIFESTAGE.preborn;
		
		SetBoudaries();
	}

	// This means that player will turn from a dog into a regular player from the preborn state
	public void BornAsPlayer()
	{
		lifestage = LIFESTAGE.alive;
		state = States.None;
		
		runDirection = GameSettings.Instance.runSpeed;
		// A negative x scale means the sprite faces left, so the run direction takes the same
		// sign.
		if (transform.localScale.x < 0) 
		{
			runDirection *= -1;
		}

		anim = GetComponent<Animator>();
		
		anim.speed = 1f;
		anim.enabled = true;

		anim.SetTrigger("RunStart");
		
		SetBoudaries();
		
		Level target = LevelManager.Instance.GetLevelBelow(transform);
		// Moves currentLevel up only, and bypasses NextLevelReached, so no counter, UI or
		// level-reached stat is triggered here.
		if (currentLevel.GetId() < target.GetId()) 
		{
			currentLevel = target;
			CheckCamera();
		}
		// If the replay left the character above its level's floor, it falls to whatever level is
		// below.
		if (transform.position.y > currentLevel.transform.position.y) 
		{
			StartFalling();
		}
	}

	public void SetShield(bool s)
	{
		isShielded = s;
		
		shieldBubble.gameObject.SetActive(s);
		if (s) 
		{
			SoundController.PlayShieldSound(shieldBubble);
			if (shieldCounter != null) 
			{
				shieldCounter.OnShieldPickUp();
			}
		} else {
			SoundController.StopShieldSound(shieldBubble);
		}
	}

	[SerializeField]bool _isShielded;
	public bool isShielded {
		get { return _isShielded; }
		private set { _isShielded = value; }
	}

	/// <summary>
	/// Laser enemy touched while shielded; once that laser reaches coolingDown, the shield is
	/// dropped.
	/// </summary>
	Laser laser;

	void Update()
	{
		if (lifestage == LIFESTAGE.preborn) 
		{
			if (points.Count > 0) 
			{
				transform.position = points[0];
				points.RemoveAt(0);
			} else 
			{
				BornAsPlayer();
			}
		}
		
		if (lifestage == LIFESTAGE.follow && playerMain != null) 
		{
			FollowTick();
			return;
		}
		
		// A non-empty GUI state blocks jump input and DyingTick; the character only runs, in any
		// lifestage other than follow.
		if (Singleton<GUIController>.Instance.currentState != GUIController.STATE.empty &&
			lifestage != LIFESTAGE.follow) 
		{
			Run();
			return;
		}

		if (lifestage == LIFESTAGE.alive) 
		{
			
			Run();

			if (Singleton<GameController>.Instance.phase == GameController.PHASE.game)
			{
				if (state == States.None) 
				{
					if (Input.GetMouseButton(0)) 
					{
						// A press over a selected UI element does not start a jump.
						if (EventSystem.current.currentSelectedGameObject == null) 
						{
							StartJump();
						}
					}
				} else if (state == States.JumpUp) 
				{
					if (Input.GetMouseButton(0)) 
					{
						if (name == "Dog") 
						{
							anim.SetTrigger("JumpingUp");
						}

						Jump();
					} else if (Input.GetMouseButtonUp(0)) 
					{
						// Releasing early still lifts to the minimum height. For example, with
						// minJumpHeight 1 and release at 0.4 above the floor, MinimalJump climbs
						// to 1 before falling.
						if (transform.position.y - currentLevel.transform.position.y <  GameSettings.Instance.minJumpHeight) 
						{
							StartMinimalJump();
						} else {
							StartFalling();
						}
					}
				} else if (state == States.MinJump) 
				{
					MinimalJump();
				} else if (state == States.JumpDown) 
				{
					Fall();
				}
			}

			if (laser != null && isShielded && laser.laser_state == Laser.LASER_STATE.coolingDown) 
			{
				SetShield(false);
				laser = null;
			}

		} else if (lifestage == LIFESTAGE.dying) 
		{
			DyingTick();
		}
	}

	void SetBoudaries()
	{
		// Only the x of each result is used; the y and z passed in do not affect the bounds.
		Vector3 leftPoint = Camera.main.ViewportToWorldPoint(new Vector3(0.05f, transform.position.y, transform.position.z));
		Vector3 rightPoint = Camera.main.ViewportToWorldPoint(new Vector3(0.95f, transform.position.y, transform.position.z));

		xLeft = leftPoint.x;
		xRight = rightPoint.x;
	}

	/// <summary>
	/// The first dogDelay seconds only fill the queue, so the follower then trails by that many
	/// frames. At 60 fps with a 0.5 s delay, that is about 30 entries.
	/// </summary>
	void FollowTick()
	{
		if (playerMain != null) 
		{
			points.Add(playerMain.transform.position);
			
			if (Time.realtimeSinceStartup - timeStartFollowing < GameSettings.Instance.dogDelay) return;

			// Flips the scale so the sprite faces the next recorded position; when the x values
			// are equal, the facing is left as it is.
			if (transform.position.x < points[0].x)
			{
				if (transform.localScale.x < 0) 
				{
					transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				}
				
			} else if (transform.position.x > points[0].x)
			{
				if (transform.localScale.x > 0) 
				{
					transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				}
			}

			// The follower's jump animation is inferred from vertical movement toward the recorded
			// point: rising starts a jump, moving down starts a fall, and reaching the point's
			// height while falling resumes running.
			if (transform.position.y < points[0].y && state == States.None)
			{

				state = States.JumpUp;
				anim.SetTrigger("JumpStart");
			}

			if (transform.position.y < points[0].y && state == States.JumpUp)
			{
				anim.SetTrigger("JumpingUp");
			}

			if (transform.position.y > points[0].y && state == States.JumpUp)
			{
				StartFalling();
			}

			if (transform.position.y <= points[0].y && state == States.JumpDown)
			{
				anim.speed = 1f;
				anim.SetTrigger("RunStart");
				state = States.None;
			}
			
			transform.position = points[0];
			points.RemoveAt(0);
		}
	}

	/// <summary>
	/// Moves runSpeed per second toward the current direction. On the frame a bound is reached, the
	/// sprite flips and the direction reverses with no movement; a zero direction does not move at
	/// all.
	/// </summary>
	void Run()
	{
		if (runDirection > 0) 
		{
			if (transform.position.x < xRight) 
			{
				transform.position += new Vector3(GameSettings.Instance.runSpeed * Time.deltaTime, 0, 0);
			} else 
			{
				transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				runDirection *= -1;
			}
			
		} else if (runDirection < 0)
		{
			if (transform.position.x > xLeft) 
			{
				transform.position += new Vector3(-GameSettings.Instance.runSpeed * Time.deltaTime, 0, 0);
			} else 
			{
				transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				runDirection *= -1;
			}
		}
	}

	void StartJump()
	{
		state = States.JumpUp;
		
		SoundController.PlayerJumpSound(this);
		
		// The ceiling is relative to the position where the jump starts, so a jump from mid-air
		// reaches higher.
		yCeiling = GameSettings.Instance.maxJumpHeight + transform.position.y;
		anim.SetTrigger("JumpStart");

		// The second target is the level above the first, so the decorations of two levels are
		// switched for a full jump.
		firstTarget = LevelManager.Instance.GetLevelAbove(transform);
		firstTarget.SwitchDecorations();

		secondTarget = LevelManager.Instance.GetLevelAbove(firstTarget.transform);
		secondTarget.SwitchDecorations();
	}

	/// <summary>
	/// Rises at verticalSpeedLimit per second, clamps at yCeiling, then begins falling.
	/// </summary>
	void Jump()
	{
		transform.position += new Vector3(0, GameSettings.Instance.verticalSpeedLimit * Time.deltaTime, 0);
		
		if (transform.position.y > yCeiling) 
		{
			transform.position = new Vector3(transform.position.x, yCeiling, transform.position.z);
			state = States.None;
			StartFalling();
		}
	}

	void StartMinimalJump()
	{
		state = States.MinJump;
		// Measured from the floor of currentLevel, not from the current height.
		yCeiling = currentLevel.transform.position.y + GameSettings.Instance.minJumpHeight;

		firstTarget = LevelManager.Instance.GetLevelAbove(transform);
		firstTarget.SwitchDecorations();
	}

	void MinimalJump()
	{
		transform.position += new Vector3(0, GameSettings.Instance.verticalSpeedLimit * Time.deltaTime, 0);
		
		if (transform.position.y > yCeiling) 
		{
			transform.position = new Vector3(transform.position.x, yCeiling, transform.position.z);
			state = States.None;
			StartFalling();
		}
	}

	/// <summary>
	/// Sets the animator speed so the fall animation spans the fall. For example, a distance of 3
	/// at verticalSpeedLimit 6 gives 0.5 s, so anim.speed is 2.
	/// </summary>
	void StartFalling()
	{
		state = States.JumpDown;
		newLevel = LevelManager.Instance.GetLevelBelow(transform);
		yFloor = newLevel.transform.position.y;
		
		float yDistance = transform.position.y - yFloor;
		float fallingTime = yDistance / GameSettings.Instance.verticalSpeedLimit; 
		
		// When selectedSkin is 3, the fall animation plays twice as fast.
		if (Singleton<GameController>.Instance.selectedSkin == 3) fallingTime /= 2;

		anim.speed = 1f / fallingTime;
		anim.SetTrigger("JumpFallStart");
	}

	void Fall()
	{
		transform.position -= new Vector3(0, GameSettings.Instance.verticalSpeedLimit * Time.deltaTime, 0);

		if (firstTarget != null) 
		{
			// The first target's decorations come back once the character is
			// decorationSwitchHeight below that level.
			if (transform.position.y < (firstTarget.transform.position.y - GameSettings.Instance.decorationSwitchHeight)) 
			{
				firstTarget.RestoreDecorations();
				firstTarget = null;
			}
		}

		// Clamps to the floor so the landing height is exact.
		if (transform.position.y < yFloor) 
		{
			transform.position = new Vector3(transform.position.x, yFloor, transform.position.z);
			FinishFall();
		}
	}

	/// <summary>
	/// A landing counts as progress only when newLevel has a higher id. Resetting the jump state,
	/// the animation and both decoration targets happens on every call, including the call made
	/// just before Die.
	/// </summary>
	void FinishFall()
	{
		if (newLevel.GetId() > currentLevel.GetId()) 
		{
			
			levelReached.Animate(newLevel.GetId().ToString());

			if (shieldCounter != null) 
			{
				// The first gain after the flag was cleared only sets it again; later gains
				// advance the shield counter.
				if (isCounterEnabled)
				{
					shieldCounter.IncreaseCounterByOne();
				} else 
				{
					isCounterEnabled = true;
				}
			}
	
			NextLevelReached();
		}

		

		state = States.None;

		anim.speed = 1f;
		anim.SetTrigger("RunStart");

		if (firstTarget != null) 
		{
			firstTarget.RestoreDecorations();
			firstTarget = null;
		}

		if (secondTarget != null) 
		{
			secondTarget.RestoreDecorations();
			secondTarget = null;
		}
	}

	void CheckCamera()
	{
		cameraMove.UpdateMoveCamera();
	}

	void NextLevelReached()
	{
		// The level manager advances only when the landed level is a different object by name.
		if (currentLevel.gameObject.name != newLevel.gameObject.name) 
		{
			LevelManager.Instance.SetNextLevel();
		}
		currentLevel = newLevel;
		
		// Tells the new level's EnemyController child to aim at this player; the level must have
		// that child.
		currentLevel.transform.FindChild("EnemyController").GetComponent<EnemyController>().TargetChefToPlayer(this);

		GameDB.Instance.IncreaseLevelReached();

		CheckCamera();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// check only if the player is alive
		// including when the player is falling
		if (lifestage == LIFESTAGE.alive) 
		{
			if (other.name == "burger") 
			{
				GameDB.Instance.IncreaseCoins();
				Singleton<GUIController>.Instance.ShowCollectedBurgers();
				
				// The trigger collider sits two levels below the powerup's root object, which is
				// both removed from the level list and played back.
				currentLevel.powerups.Remove(other.transform.parent.parent.gameObject);

				var burger = other.transform.parent.parent.GetComponent<Powerup>();
				burger.EffectPlayback();

				SoundController.PlayBurgerEaten();

			} else if (other.name == "shield") 
			{
				// Touching a shield while already shielded still uses up the powerup without
				// extending the shield.
				if (!isShielded) 
				{
					SetShield(true);
					SoundController.PlayShieldPickUpSound(transform.position);
				}
				
				currentLevel.powerups.Remove(other.transform.parent.parent.gameObject);

				var shield = other.transform.parent.parent.GetComponent<Powerup>();
				shield.EffectPlayback();

			} else if (other.tag == "Enemy") 
			{
				// While immortal, no contact can kill. A shield still destroys an active enemy
				// that is not Other and is used up, with no sound or counter change.
				if (isImmortal) 
				{
					if (isShielded) 
					{
						var shieldedEnemy = other.GetComponent<Enemy>();
						if (shieldedEnemy != null && shieldedEnemy.status == Enemy.STATUS.active) 
						{
							if(shieldedEnemy.enemy_Type != Enemy.ENEMY_TYPE.Other) 
							{
								shieldedEnemy.Stop();
								shieldedEnemy.GetComponent<EnemyEffect>().DieEnemy();
								Debug.LogWarning("Shield removed!");
								SetShield(false);	
							}
							 
						}
					}
				} else if(!isImmortal) 
				{
					VibroController.Vibrate();
					var enemy = other.GetComponent<Enemy>();
					if (enemy != null && enemy.status == Enemy.STATUS.active) 
					{
						if (isShielded) 
						{
							if(enemy.enemy_Type != Enemy.ENEMY_TYPE.Other) 
							{
								SoundController.PlayKillEnemySound();
								enemy.Stop();
								enemy.GetComponent<EnemyEffect>().DieEnemy();
								Debug.LogWarning("Shield removed!");
								SetShield(false);
								
								// Records whether the shield was lost on the ground (None) or
								// mid-air, which decides whether the next level gain counts.
								if (state == States.None)
								{
									isCounterEnabled = true;
								} else 
								{
									isCounterEnabled = false;
								}
								
								if (shieldCounter != null) 
								{
									shieldCounter.SetIdle();
								}
							}
							
						} else 
						{
							// we need it for recuding scale effect
							// so it's not "other" enemy
							if (enemy.enemy_Type != Enemy.ENEMY_TYPE.Other) 
							{
								enemy.Stop();
								contactedEnemy = enemy;
							}

							// FinishFall first resets the jump state and restores decorations, as
							// on a landing; then Die starts the dying sequence.
							FinishFall();
							Die();

							// When a follower exists, its level is synced to the dying player's
							// level, it is set to run, and GoDoggyGo promotes it.
							if (PlayerController.Instance.dog != null) 
							{
								PlayerController.Instance.dog.currentLevel = PlayerController.Instance.player.currentLevel;
								PlayerController.Instance.dog.newLevel = PlayerController.Instance.dog.currentLevel;
								PlayerController.Instance.dog.anim.speed = 1;
								PlayerController.Instance.dog.anim.SetTrigger("RunStart");
								PlayerController.Instance.GoDoggyGo();
							}
						}
					} else {
						// laser is a part of an enemy object, so Unity sees it as a part of the enemy
						enemy = other.transform.parent.GetComponent<Enemy>();
						if (enemy != null) 
						{
							if (enemy.enemy_Type == Enemy.ENEMY_TYPE.Other) 
							{
								if (!isShielded) 
								{
									Die();
									if (PlayerController.Instance.dog != null) 
									{
										PlayerController.Instance.dog.currentLevel = PlayerController.Instance.player.currentLevel;
										PlayerController.Instance.dog.newLevel = PlayerController.Instance.dog.currentLevel;
										PlayerController.Instance.dog.anim.speed = 1;
										PlayerController.Instance.dog.anim.SetTrigger("RunStart");
										PlayerController.Instance.GoDoggyGo();
									}
								} else 
								{
									laser = enemy.GetComponent<Laser>();
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Leaving an active Other enemy's collider while shielded also costs the shield.
	/// </summary>
	void OnTriggerExit2D(Collider2D other)
	{
		if (lifestage == LIFESTAGE.alive && other.tag == "Enemy") 
		{
			var enemy = other.transform.parent.GetComponent<Enemy>();
			if (enemy != null && 
				enemy.enemy_Type == Enemy.ENEMY_TYPE.Other && 
				enemy.status == Enemy.STATUS.active &&
				isShielded) 
			{
				SetShield(false);
			}
		}
	}

	/// <summary>
	/// Starts dying: plays a random death effect, clears the shield visuals and records the
	/// real-time start. effects must hold at least one entry, or the index is out of range.
	/// </summary>
	void Die()
	{
		SoundController.PlayDeathSound(this);

		lifestage = LIFESTAGE.dying;

		deathEffect = effects[UnityEngine.Random.Range(0, effects.Count)];
		deathEffect.SetActive(true);

		deathTime = Time.realtimeSinceStartup;

		if (shieldCounter != null) 
		{
			shieldCounter.FadeAllInstantly();
		}

		if (shieldBubble != null) 
		{
			shieldBubble.gameObject.SetActive(false);
		}
	}

	public void SetDead()
	{
		lifestage = LIFESTAGE.dead;
	}

	/// <summary>
	/// Seconds of real time after death before the mesh and the enemy that caused it are hidden.
	/// </summary>
	const float DIE_BEFORE = 0.25f;
	
	/// <summary>
	/// Uses realtimeSinceStartup, so the 0.1 timeScale set by GoDoggyGo does not slow the death
	/// sequence.
	/// </summary>
	void DyingTick()
	{
		if (Time.realtimeSinceStartup - deathTime >= DIE_BEFORE) 
		{
			var mesh = GetComponent<MeshRenderer>();
			mesh.enabled = false;

			if (contactedEnemy != null) 
			{
				contactedEnemy.gameObject.SetActive(false);
			}
		} 

		if (Time.realtimeSinceStartup - deathTime >= GameSettings.Instance.deathDuration) 
		{
			deathEffect.SetActive(false);
			
			lifestage = LIFESTAGE.dead;
		
			// showing the game over screen
			if ((PlayerController.Instance.player == null || PlayerController.Instance.player.lifestage == LIFESTAGE.dead)) 
			{
				GameController.Instance.GameOver();
			}
		}
	}

	/// <summary>
	/// Starts following from the main player's current position and facing. The queue is cleared
	/// and the start time is recorded for the dogDelay wait.
	/// </summary>
	public void SetFollowing(Player p)
	{
		lifestage = LIFESTAGE.follow;
		
		playerMain = p;
		points.Clear();
		transform.position = playerMain.transform.position;
		
		runDirection = playerMain.runDirection;
		
		if (runDirection > 0) 
		{
			Vector3 scale = transform.localScale;
			if (scale.x < 0) 
			{
				transform.localScale = new Vector3(-1 * scale.x, scale.y, scale.z);
			}
		} else if (runDirection < 0) 
		{
			Vector3 scale = transform.localScale;
			if (scale.x > 0) 
			{
				transform.localScale = new Vector3(-1 * scale.x, scale.y, scale.z);
			}
		}
		
		anim = GetComponent<Animator>();
		
		timeStartFollowing = Time.realtimeSinceStartup;
	}

	public void SetAlive()
	{
		lifestage = LIFESTAGE.alive;
	}
}
