/*
 * Holds the parts of one level-map point. Unity's editor Reset fills point and btn from components
 * on the same object.
 */
using UnityEngine;

[System.Serializable]
public class LevelPoint : MonoBehaviour {

	public CustomButton btn;
	public exSprite point;
	public exSprite[] stars;
	public bool isBoss;
	public exSpriteFont levelNum;
	public exSprite levelSprite;
	public exSprite[] linePoint;
	public virtual void Reset () {
		point = GetComponent(typeof(exSprite)) as exSprite;
		btn = GetComponent(typeof(CustomButton)) as CustomButton;
	}
}
