/*
 * Shows one object of rankObj chosen by rank. RenewRank pops the current one in from 5x scale down
 * to 1x over 0.5 seconds, and iTween then calls RenewFinish, which plays the rank-up sound.
 */
using UnityEngine;

[System.Serializable]
public class RankBand : MonoBehaviour{
	public GameObject[] rankObj;
	public int rank = 0;

	public exSpriteFont textRank;

	public virtual void SetRank (int _rank) {
		rank = _rank;
		// Ranks at or above the array length clamp to the last object. For example, 7 with three
		// objects shows index 2.
		if(rank >= rankObj.Length)
			rank = rankObj.Length-1;
		for(int i=0; i<rankObj.Length; i++) {
			rankObj[i].SetActive(false);
		}
		rankObj[rank].SetActive(true);
	}

	public virtual void UpdateRank () {
		MissionManager _mm = MissionManager.Instance();
	}

	public virtual void RenewRank () {
		rankObj[rank].SetActive(true);
		Vector3 _scale = rankObj[rank].transform.localScale;
		_scale.x = 5;
		rankObj[rank].transform.localScale = _scale;
		_scale = rankObj[rank].transform.localScale;
		_scale.y = 5;
		rankObj[rank].transform.localScale = _scale;
		// iTween finds RenewFinish by its name string on this gameObject, so renaming the method
		// breaks the callback.
		iTween.ScaleTo( rankObj[rank], iTween.Hash("x", 1, "y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad, 
			"oncompletetarget", gameObject, "oncomplete", "RenewFinish") );
	}
	
	public virtual void RenewFinish () {
		UpdateRank();
		
		AudioManager _am = AudioManager.Instance();
		_am.PlaySFX(_am.rankUp);
	}


}
