/*
 * An enemy whose LevelUp, after the base call, sets coins, score, maxHP, hit damage and speed from
 * the matching config entry, and tints levelsprite by the whole part of the level. Example: level
 * 2.7 gives a green tint, while the stats use 2.7 itself.
 */
using UnityEngine;


[System.Serializable]
public class EnemyBomb : Enemy {	
	public exSprite levelsprite;
	
	public override void LevelUp(float _level) 
	{
				
		base.LevelUp(_level);
		ConfigHelper ch = ConfigHelper.Instance();
		EnemyConfigData ed = null;
		var i = 0;
		for (;i< ch.enemyConfig.config.Length;++i)
		{
			if(type == ch.enemyConfig.config[i].type)
			{
				ed = ch.enemyConfig.config[i];
				break;
			}
		}
		
		// With no matching config entry the base values stay and the tint is left as it is.
		if(null == ed)
		{
			return;
		}
		
		float baseHP = ed.baseHP;
		float baseHitHurt = ed.baseHitHurt;
		float baseSpeed = ed.baseSpeed;
		float baseDamage = ed.baseDamage;
		float growHP = ed.growHP;
		float growHitHurt = ed.growHitHurt;
		float growSpeed = ed.growSpeed;
		float growDamage = ed.growSpeed;
		
		coins = ed.coins;
		score = ed.score;
		
		var level = Mathf.Floor(_level);
		maxHP = baseHP * (1 + _level * growHP);
		hitHurt = baseHitHurt * (1 + _level * growHitHurt);
		originSpeed = baseSpeed * (1 + _level * growSpeed);
		
		// Floor 0 to 3 pick white, yellow, green and red; anything else, including negative
		// levels, is cyan.
		if(level == 0)
		{
			levelsprite.color = Color.white;
			
		}
		else if(level == 1)
		{
			levelsprite.color = Color.yellow;
		}
		else if(level == 2)
		{
			levelsprite.color = Color.green;
		}
		else if(level == 3)
		{
			levelsprite.color = Color.red;
		}
		else
		{
			levelsprite.color = Color.cyan;
		}
	}
}
