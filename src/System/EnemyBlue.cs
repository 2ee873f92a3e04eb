/*
 * Machine-gun enemy that scales its stats from the config entry matching its type and tilts its
 * body toward its direction of travel every frame.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;


[System.Serializable]
public class EnemyBlue : Enemy
{
    public EnemyMachineGun machineGun;


    public override void EnableWeapon()
    {
        machineGun.gameObject.SetActive(true);
    }

    public override void DisableWeapon()
    {
        machineGun.gameObject.SetActive(false);
    }


    /// <summary>
    /// Runs the base level-up, then sets coins, score, HP, speed and gun damage from the first
    /// config entry whose type matches. With no match, the base values stay. Values grow linearly:
    /// baseHP 100, growHP 0.1 and level 5 give maxHP 150. Gun damage grows by growSpeed.
    /// </summary>
    public override void LevelUp( float  _level   )
    {
        base.LevelUp( _level );
    	
        //Get Configdata
        ConfigHelper cdata = ConfigHelper.Instance();
        EnemyConfigData data = null;
        
		for(int i = 0; i < cdata.enemyConfig.config.Length; i++)
		{
			if(type == cdata.enemyConfig.config[i].type)
			{
				data = cdata.enemyConfig.config[i];
				break;
			}
		}
		
		if(data == null)
			return;
    	
        //Apply a new level value
		float baseHP = data.baseHP;
		float baseHitHurt = data.baseHitHurt;
		float baseSpeed = data.baseSpeed;
		float baseDamage = data.baseDamage;

		float growHP = data.growHP;
		float growHitHurt = data.growHitHurt;
		float growSpeed = data.growSpeed;
		float growSpeed2 = data.growSpeed;
		
		coins = data.coins;
		score =data.score;
        
		machineGun.SetDamage( baseDamage * (1 + _level * growSpeed2 ) );
		maxHP = baseHP * (1 + growHP * _level);
		originSpeed = baseSpeed * (1 + growSpeed * _level);
    }
    
    /// <summary>
    /// Tilts the crash transform by up to 10 degrees. It stays level when moving right, tilts
    /// positive when moving left and down, and negative when moving left and up. LerpAngle with the
    /// frame time eases the turn.
    /// </summary>
    public virtual void UpdataRotation()
    {
    	Vector3 vel = ent.GetVelocity() ;
    	
    	float yAngle = Vector3.Angle(vel, Vector3.left );
    	yAngle = Mathf.Clamp(yAngle, 0, 10);
    	float angle = 0;
    	
    	if( vel.x >= 0 )
    	{
    		angle = 0;
    	}
    	else
    	{
    		if( vel.y <= 0  )
    			angle = yAngle;
    		else
    			angle = -yAngle;
    	}
    	
    	
        float z = Mathf.LerpAngle( crash.transform.eulerAngles.z , angle , TimerController.deltaTime );
        Vector3 angles = crash.transform.eulerAngles ;
        angles.z = z;
        crash.transform.eulerAngles = angles;
        
        Debug.DrawLine(transform.position, transform.position + vel * 100, Color.red);
    }

    public override void  Update()
    {
        base.Update();
        UpdataRotation();
    }
}
