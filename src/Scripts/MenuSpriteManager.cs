/*
 * Resolves menu sprite names to entries of an inspector-filled sprite array and copies a resolved
 * sprite's atlas and index onto another sprite. Instance looks up the scene component once and
 * caches it for later calls.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuSpriteManager : MonoBehaviour
{
	[NonSerialized]
	private static MenuSpriteManager instance;

	public exSprite[] sprites;

	/// <summary>
	/// Returns null if no such component is in the scene, and searches again on the next call
	/// because the cache is still null.
	/// </summary>
	public static MenuSpriteManager Instance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(MenuSpriteManager)) as MenuSpriteManager;
		}
		return instance;
	}

	/// <summary>
	/// Each of fourteen fixed keys maps to one array slot, and the slot order does not follow the
	/// key order. For example, "Level_EndlessPoint_1" is slot 6 and "Level_Star_3" is slot 8. Every
	/// key resolves only if sprites holds at least fourteen entries. An unknown name logs an error
	/// and yields null.
	/// </summary>
	public virtual exSprite GetSprite(string _sprite)
	{
		string text = _sprite;
		exSprite result;
		if (text == "Level_Point_1")
		{
			result = sprites[0];
		}
		else if (text == "Level_Point_2")
		{
			result = sprites[1];
		}
		else if (text == "Level_Point_3")
		{
			result = sprites[2];
		}
		else if (text == "Level_Point_4")
		{
			result = sprites[3];
		}
		else if (text == "Level_Star_1")
		{
			result = sprites[4];
		}
		else if (text == "Level_Star_2")
		{
			result = sprites[5];
		}
		else if (text == "Level_EndlessPoint_1")
		{
			result = sprites[6];
		}
		else if (text == "Level_EndlessPoint_2")
		{
			result = sprites[7];
		}
		else if (text == "Level_Star_3")
		{
			result = sprites[8];
		}
		else if (text == "Level_Star_4")
		{
			result = sprites[9];
		}
		else if (text == "UI_Coin")
		{
			result = sprites[10];
		}
		else if (text == "UI_Fish")
		{
			result = sprites[11];
		}
		else if (text == "UI_Exp")
		{
			result = sprites[12];
		}
		else if (text == "UI_Heart")
		{
			result = sprites[13];
		}
		else
		{
			DebugMgr.LogError("sprtMgr no Sprite");
			result = null;
		}
		return result;
	}

	/// <summary>
	/// If the name is unknown, GetSprite returns null and _sprite keeps its current image.
	/// </summary>
	public virtual void SetSprite(exSprite _sprite, string _newSpriteName)
	{
		exSprite exSprite = null;
		exSprite = GetSprite(_newSpriteName);
		if (exSprite != null)
		{
			_sprite.SetSprite(exSprite.atlas, exSprite.index, true);
		}
	}
}
