/*
 * Animates a talking character. Talk plays the talk animation and squashes the head in three
 * tweens of talkSpan each, then restores the scale and returns to idle. ShowCharacter slides the
 * object in from local x −500 to 0 over one second. HideCharacter slides it back out and
 * deactivates it after 0.5 seconds, halfway through that tween.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CharacterTalk : MonoBehaviour {
	
	public SpriteRenderer head;
	public SpriteRenderer body;
	private bool talking = false;
	
	public Animator anim;
	
	
	public virtual IEnumerator Talk(float _talkSpan) {
		float talkSpan = _talkSpan;
		while(talking) yield break;
		
		// A Talk started while another is running ends in the loop above without doing anything,
		// so overlapping calls are dropped rather than queued.
		anim.Play ("CatTalk_Talk");
		
		talking = true;
		
		Vector3 originScale = head.transform.localScale;
		
		// x is 1.05–1.1 and y is 0.85–0.9. The first tween narrows and stretches the head with
		// these swapped. The second widens and flattens it. The third returns it to the original
		// scale.
		Vector2 scaleAmount = new Vector2(Random.Range(1.05f, 1.1f), Random.Range(0.85f, 0.9f));
		
		
		iTween.ScaleTo(head.gameObject, iTween.Hash("islocal", true, "x", originScale.x * scaleAmount.y, "y", originScale.y * scaleAmount.x
				, "time", talkSpan, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
		
		yield return new WaitForSeconds(talkSpan);
		
		iTween.ScaleTo(head.gameObject, iTween.Hash("islocal", true, "x", originScale.x * scaleAmount.x, "y", originScale.y * scaleAmount.y
				, "time", talkSpan, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
		
		yield return new WaitForSeconds(talkSpan);
		
		iTween.ScaleTo(head.gameObject, iTween.Hash("islocal", true, "x", originScale.x, "y", originScale.y
				, "time", talkSpan, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
		
		yield return new WaitForSeconds(talkSpan);
		
		
		// The original scale is set exactly, so any tween rounding cannot accumulate across calls.
		head.transform.localScale = new Vector3(originScale.x, head.transform.localScale.y, head.transform.localScale.z);
		head.transform.localScale = new Vector3(head.transform.localScale.x, originScale.y, head.transform.localScale.z);

		talking = false;
		
		anim.Play ("CatTalk_Idle");
	}
	
	public virtual void ShowCharacter() {
		gameObject.SetActive(true);
		
		transform.localPosition = new Vector3(-500,transform.localPosition.y,transform.localPosition.z);
		
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "x", 0
				, "time", 1));
	}
	public virtual IEnumerator HideCharacter() {
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "x", -500
				, "time", 1));
		
		yield return new WaitForSeconds(0.5f);
		
		gameObject.SetActive(false);
	}
}
