/*
 * Singleton that holds the main player and an optional follower. When the main player dies, it
 * hands control to the follower: time slows to 0.1, a centered animation plays, and the follower
 * becomes the player, immortal and blinking for dogImmortalityTime. Init must run first, because
 * it finds the GoDoggyGo object that GoDoggyGo moves.
 */
using UnityEngine;

public class PlayerController : Singleton<PlayerController> {

	GameObject goDoggyGo;

	MeshRenderer meshRnd;
	BoxCollider2D boxCollider;
	
	Player _player;
	public Player player {
		get { return _player; }
		private set { _player = value; }
	}
	Player _dog;
	public Player dog {
		get { return _dog; }
		private set { _dog = value; }
	}

	bool isPlayerImmortal;
	float timeImmortality;

	float currentBlinkTimeStart;

	void Start () {
		
	}
	
	void Update () {
	
		if (isPlayerImmortal) 
		{
			// The window is measured in real time, so the slowed timeScale does not lengthen it;
			// when it ends, the mesh is forced visible.
			if (Time.realtimeSinceStartup - timeImmortality < GameSettings.Instance.dogImmortalityTime) 
			{
				BlinkTick();
			} else if (Time.realtimeSinceStartup - timeImmortality >= GameSettings.Instance.dogImmortalityTime) 
			{
				meshRnd.enabled = true;
				isPlayerImmortal = false;
				player.isImmortal = false;
			}
		}

	}

	/// <summary>
	/// Toggles the mesh visibility once every singleBlinkDuration seconds of real time.
	/// </summary>
	void BlinkTick()
	{
		if (meshRnd.enabled && Time.realtimeSinceStartup - currentBlinkTimeStart >= GameSettings.Instance.singleBlinkDuration)
		{
			meshRnd.enabled = false;
			currentBlinkTimeStart = Time.realtimeSinceStartup;
		} else if (!meshRnd.enabled && Time.realtimeSinceStartup - currentBlinkTimeStart >= GameSettings.Instance.singleBlinkDuration) 
		{
			meshRnd.enabled = true;
			currentBlinkTimeStart = Time.realtimeSinceStartup;
		}
	}

	public void Init(Player pl, Player d)
	{
		// container with the "Go, doggy go" animation
		goDoggyGo = GameObject.Find("/GoDoggyGo");
		
		if (pl != null)
		{
			player = pl;
			player.Init();
		}

		// A follower already marked dead is not kept, so no promotion is possible later.
		if (d != null && d.lifestage != Player.LIFESTAGE.dead) 
		{
			dog = d;
			dog.SetFollowing(player);
		}
	}

	public void GoDoggyGo()
	{
		if (dog != null) 
		{
			Time.timeScale = 0.1f;
			

			Vector2 pos = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 0.5f));

			goDoggyGo.transform.position = new Vector3(pos.x, pos.y, goDoggyGo.transform.position.z);
			Animator anim = goDoggyGo.GetComponent<Animator>();
			
			
			player = dog;
			player.cameraMove.SetPlayer(player);
			player.isImmortal = true;

			dog = null;

			player.playerMain = null;
			// InitAsDog switches the new player to preborn, so it replays its queued positions
			// before BornAsPlayer.
			player.InitAsDog();

			anim.enabled = true;

			meshRnd = player.GetComponent<MeshRenderer>();
			isPlayerImmortal = true;
			timeImmortality = Time.realtimeSinceStartup;

			SoundController.PlayGoDoggyGoSound();
		}
	}
}
