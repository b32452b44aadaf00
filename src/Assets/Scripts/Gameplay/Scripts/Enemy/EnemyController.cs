using UnityEngine;

/// <summary>
/// Controlling when and which enemy should spawn.
/// </summary>
public class EnemyController : MonoBehaviour 
{
	// ================================================================================
	///Private Variables
	private Level level;

	// ================================================================================
	///Public
	public void Init()
	{
		// The parent must carry a Level. It is cached so that OnEnable and ForceSpawnEnemy can
		// check the level id later.
		level = transform.parent.GetComponent<Level>();
		if(level.GetId()>=Singleton<GameSettings>.Instance.minLevelEnemy)
		{
			//Turn off all enemies first
			for(int i=0; i<transform.childCount;i++)
			{
				// All children are deactivated before one is picked, so at most one enemy is ever
				// active.
				transform.GetChild(i).gameObject.SetActive(false);
			}
			if(Random.value < Singleton<GameSettings>.Instance.enemySpawnProbability)
			{
				// The integer Random.Range excludes its max, so index is 0 to childCount-1. At
				// least one child is required.
				int index = Random.Range(0,transform.childCount);
				transform.GetChild(index).gameObject.SetActive(true);
			}
		}
	}
	// ================================================================================
	///Unity Interface
	void Update ()
	{
		
	}

	private void OnEnable()
	{
		//Turn off all enemies first
		for(int i=0; i<transform.childCount;i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
		
		// level stays null until Init runs, so an enable before Init only deactivates the
		// children.
		if(level!=null && level.GetId()>=Singleton<GameSettings>.Instance.minLevelEnemy)
		{
			if(Random.value < Singleton<GameSettings>.Instance.enemySpawnProbability)
			{
				int index = Random.Range(0,transform.childCount);
				transform.GetChild(index).gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Force spawns the enemy. (called on continue)
	/// </summary>
	public void ForceSpawnEnemy()
	{
		if(level!=null && level.GetId()>=Singleton<GameSettings>.Instance.minLevelEnemy)
		{
			//Turn off all enemies first
			for(int i=0; i<transform.childCount;i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}

			// There is no probability roll here, unlike Init. One enemy always spawns when the
			// level id qualifies.
			int index = Random.Range(0,transform.childCount);
			transform.GetChild(index).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Targets the chef to player.
	/// </summary>
	/// <param name="player">Player.</param>
	public void TargetChefToPlayer(Player player)
	{
		Enemy enemy = null;
		// The last active child found wins. Spawning keeps this to at most one.
		for(int i=0; i<transform.childCount;i++)
		{
			if(transform.GetChild(i).gameObject.activeSelf)
			{
				enemy = transform.GetChild(i).GetComponent<Enemy>();
			}
		}
		if(enemy != null && enemy.enemy_Type == Enemy.ENEMY_TYPE.Chef)
		{//found chef
			// When the x values are equal, neither branch runs and the chef keeps its direction.
			if(enemy.transform.position.x>player.transform.position.x)
			{//Chef to the right of player.
				if(enemy.runDirection>0)
				{//going right, change dir
					enemy.runDirection *=-1;
					enemy.transform.localScale = new Vector3(-enemy.transform.localScale.x,enemy.transform.localScale.y,enemy.transform.localScale.z);
				}
				else
				{
					return;
				}
			}
			else if(enemy.transform.position.x<player.transform.position.x)
			{//chef to the left of player.
				if(enemy.runDirection<0)
				{//going left, change dir
					enemy.runDirection *=-1;
					enemy.transform.localScale = new Vector3(-enemy.transform.localScale.x,enemy.transform.localScale.y,enemy.transform.localScale.z);
				}
				else
				{
					return;
				}
			}
		}
	}
}
