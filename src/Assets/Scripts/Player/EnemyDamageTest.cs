/*
 * Test harness active only while test is set. Keys change the time scale, and HP is drained from
 * registered enemies near the player at a fixed rate. Enemies must be added through AddEnemey to
 * be affected.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class EnemyDamageTest : MonoBehaviour
{
	public Int32 testIndex;
	public float playerHP;
	public float playerDPS;
	public float playerHurt;
	public float duration;
	
	public UnityScript.Lang.Array enemies;
	
	public PlayerController player;
	
	public bool test;
	
	public CameraController cc;
	public GameObject titleMenu;
	public GameObject ingame;
	public GameObject shipMenu;
	public GameObject catsMenu;
	public GameObject infoMenu;
	public GameObject readyMenu;
	public GameObject catDetailMenu;
	public GameObject catSlotMenu;
	public int gameStage;
	public GameObject gb;
	public GameObject targetFont;
	
	public virtual void Awake()
	{
		enemies = new UnityScript.Lang.Array();
		player = PlayerController.Instance();
		cc = CameraController.Instance();
	}
	
	public virtual void AddEnemey( Enemy  _enemy  )
	{
		enemies.Add( _enemy );
	}
	
	public virtual void Update()
	{
		if( test == true )
		{
			// Q raises the time scale by 1, W resets it to 1, and E lowers it by 1.
			if( Input.GetKeyDown(KeyCode.Q ) )
			{
				Time.timeScale  +=1;
			}
			if( Input.GetKeyDown(KeyCode.W ) )
			{
				Time.timeScale  = 1;
			}
			if( Input.GetKeyDown(KeyCode.E ) )
			{
				Time.timeScale  -=1;
			}
			
			
			// Each frame only the first non-null enemy within 1200 units is hit, taking playerDPS
			// times the frame time. The break stops the search there.
			for( int i= 0; i<enemies.length; i++ )
			{
				if(  !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(enemies[i], null) )
				{
					Enemy enemy = enemies[i] as Enemy;
					if (  Vector3.Distance( player.transform.position, enemy.transform.position  )  <= 1200   )
					{
						enemy.HP -= playerDPS * TimerController.deltaTime;
						break;
					}
				}
			}
		}
	}
}
