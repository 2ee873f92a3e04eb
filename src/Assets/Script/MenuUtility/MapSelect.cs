/*
 * A horizontal scrolling list of map levels. Reset gathers the child MapLevel components, and
 * Start sizes the scroll area, hooks EndScrolling as the release callback and centres the stage
 * stored in Database. When a drag ends, EndScrolling snaps to the level nearest world x = 0.
 * SelectLevel saves that level's stage if it is unlocked. GetLevelData decrypts and deserializes a
 * downloaded level into EnemyManager and saves it through ProfileManager.
 */
using UnityEngine;
using System;

[Serializable]
public class MapSelect : ScrollingList{
    public MapLevel[] mapLevels;
    public LevelDetailPanel detailPanel;
    public int curIndex;
    public Hover arrow;

    public CustomButton uploadBtn;
    public CustomButton downloadBtn;
    public exSpriteFont tLog;
    public CustomButton selectBtn;
	
	/// <summary>
	/// Unity calls Reset in the editor, so the array follows the child order in the hierarchy.
	/// </summary>
	public virtual void Reset () {
		Component[] _mapLevel = GetComponentsInChildren(typeof(MapLevel));

		mapLevels = new MapLevel[_mapLevel.Length];
		for(int i=0; i<_mapLevel.Length; i++)
			mapLevels[i] = _mapLevel[i] as MapLevel;
	}
	
	public override void Start () {
		base.Start();
		
		// The scroll size comes from the last entry's world x plus 1000, so levels are expected in
		// left-to-right order.
		UpdateSize( mapLevels[mapLevels.Length-1].transform.position.x + 1000 );
		releaseFunc = new CallableAction(EndScrolling);
		GetLevel();
		
		selectBtn.releaseFunc = new CallableAction(SelectLevel);
	}

	public virtual Level GetSelectedLevel () {
		return mapLevels[curIndex].levelInfo;
	}

	public virtual void GetLevel () {
		bool found = false;
		for (int i = 0; i < mapLevels.Length; i++) {
			// There is no break, so if several levels match the stored stage, the last one wins.
			// Setting target's local x to the negative of the level's local x brings that level to
			// the list's origin.
			if (mapLevels[i].GetStageIndex() == Database.Instance().GetCurStageIndex()) {
				curIndex = i;
				Vector3 _pos = target.transform.localPosition;
				_pos.x = -mapLevels[curIndex].transform.localPosition.x;
				target.transform.localPosition = _pos;
				found = true;
			}
		}
		
		// No match falls back to the first level.
		if (!found) {
			curIndex = 0;
			Vector3 _pos = target.transform.localPosition;
			_pos.x = -mapLevels[curIndex].transform.localPosition.x;
			target.transform.localPosition = _pos;
		}
	}

	public virtual void EndScrolling () {
		//snap into place
		int _mod = 0;
		// Picks the level whose world x is closest to 0, and ties keep the earlier index. For
		// example, levels at x -300, 40 and 500 give index 1.
		for(int i = 0; i < mapLevels.Length; i++) {
			if(Mathf.Abs(mapLevels[i].transform.position.x) < Mathf.Abs( mapLevels[_mod].transform.position.x) ) {
				_mod = i;
			}
		}
		
		// If the same level is still nearest, it only eases back into place; moving to a new level
		// also plays the push sound.
		if(_mod == curIndex) {
			//recenter
			iTween.MoveTo( target.gameObject, 
				iTween.Hash("islocal", true,
					"x", -mapLevels[curIndex].transform.localPosition.x,
					"time", 0.1f,
					"easetype", iTween.EaseType.easeOutQuad) );
		} else {
			curIndex = _mod;
			iTween.MoveTo( target.gameObject, 
				iTween.Hash("islocal", true,
					"x", -mapLevels[curIndex].transform.localPosition.x,
					"time", 0.1f,
					"easetype", iTween.EaseType.easeOutQuad) );
			
			AudioManager _am = AudioManager.Instance();
			_am.PlaySound(_am.menuPush);
		}
	}
	
	public virtual void SelectLevel () {
		AudioManager _am = AudioManager.Instance();

        // The arrow's position and its initPos are both set 180 above the level and 10 nearer in
        // z.
        arrow.transform.position = mapLevels[curIndex].transform.position + new Vector3(0, 180, -10);
		arrow.initPos = mapLevels[curIndex].transform.position + new Vector3(0, 180, -10);
		// A locked level only plays the error sound, but the arrow has already moved onto it.
		if( mapLevels[curIndex].IsLevelUnlock() ) {
			Database.Instance().SetCurStage( mapLevels[curIndex].GetStageIndex() ); 
			Database.Instance().Save();
		} else {
			_am.PlaySound(_am.errorClip);
        }
	}

	public virtual void ShowLog (String _text) {
		tLog.text = _text + "\n";
	}
	
	public virtual void GetLevelData(int _levelIndex, String _data) {
		XmlSaver _xml = new XmlSaver();
		// The payload is decrypted before it is deserialized as a Level. The result replaces
		// EnemyManager.levels at _levelIndex and is then saved.
		String _str = XmlSaver.Decrypt(_data);
		
		Level _level = XmlSaver.DeserializeObject( _str, typeof(Level) ) as Level;
		Debug.Log(_level.name);

		EnemyManager.Instance().levels[_levelIndex] = _level;
		ShowLog( "Level "+_level.name+" Downloaded." );

        ProfileManager.Instance().SaveLevelData(_levelIndex);
	}

	public virtual void Uploaded (int _levelIndex) {
		ShowLog( "Level "+_levelIndex+" Uploaded." );
	}
}
