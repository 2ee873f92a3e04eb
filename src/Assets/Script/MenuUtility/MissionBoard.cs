/*
 * Rebuilds a vertical list of mission items from MissionManager's current missions, skipping the
 * mission equal to missionList[curMissionIndex]. CountResult then prepares every item, runs each
 * item's count coroutine one after another, updates level clear, and raises finished so callers
 * can poll for the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MissionBoard : MonoBehaviour{
	public GameObject missionItemPrefab;
	public List<MissionItem> missionItemList;
	public bool showProgress = false;
	public bool finished = false;
	
	public virtual void UpdateMissionText ()
	{
		MissionManager _mm = MissionManager.Instance();
		// Old items are destroyed before the list is rebuilt, so repeated calls do not stack
		// duplicates.
		if (missionItemList != null)
		{
			for (int i = 0; i < missionItemList.Count; i++) 
				Destroy(missionItemList[i].gameObject);
		}

		if (_mm.GetCurMissions() != null)
		{
			missionItemList = new List<MissionItem>();
			int count = 0;
			for (int i = 0; i < _mm.GetCurMissions().Count; i++) 
			{
				if(_mm.GetCurMissions()[i] == _mm.missionList[_mm.curMissionIndex]) {
					continue;
				}

				MissionItem _mItem =  (MissionItem)((GameObject)Instantiate(missionItemPrefab)).GetComponent(typeof(MissionItem)) as MissionItem;
				// Passes the source index i rather than count, so indices skip the excluded
				// mission.
				_mItem.SetMissionText(_mm.GetCurMissions()[i], showProgress, i);

				_mItem.transform.parent = transform;
				_mItem.transform.localScale = new Vector3(1f, 1f, 1f);
				Vector3 _pos = _mItem.transform.localPosition;
				_pos.x = 0;
				_mItem.transform.localPosition = _pos;
				_pos = _mItem.transform.localPosition;
				// Rows are 115 apart when progress is shown and 90 apart otherwise. For example,
				// the third shown item (count 2) sits at y -230 or -180.
				if(showProgress)
					_pos.y = count*-115;
				else
					_pos.y = count*-90;
				_mItem.transform.localPosition = _pos;
				_pos = _mItem.transform.localPosition;
				_pos.z = -0.01f;
				_mItem.transform.localPosition = _pos;
				
				missionItemList.Add(_mItem);
				count ++;
			}
		}
	}

	public virtual IEnumerator CountResult() {
		finished = false;
		// All items are initialised before any counting starts, and each yield waits for one item
		// to finish.
		for (int i = 0; i < missionItemList.Count; i++) 
			missionItemList[i].InitCount();
		for (int i = 0; i < missionItemList.Count; i++) 
			yield return StartCoroutine(missionItemList[i].CountMission());
        MissionManager.Instance().UpdateLevelClear();
		finished = true;
	}
}
