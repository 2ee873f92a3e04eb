/*
 * Builds a vertical list with one purchasable ship-skill entry for each skill in the database, and
 * lays the entries out so that the selected one is taller than the rest. Awake creates the entries
 * under target. ShowList collapses every entry and selects the first. Each entry's own Select
 * calls back into Select here to record curIndex, then calls UpdateLayout to re-space the list.
 * curIndex is shared state between these calls, and -1 means no entry is selected.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ItemList : ScrollingList {
    public List<ListItem> items;
    public int curIndex;
    
    public GameObject itemObject;

    /// <summary>
    /// Starting at -1 keeps the first Select from shrinking an entry that was never expanded.
    /// </summary>
    public ItemList () {
        curIndex = -1;
    }
    
    public override void Awake () {
        // The list is emptied first, so entries saved in the serialized list are dropped before
        // one entry per database skill is rebuilt.
        items.Clear();
        
        int i = 0;
        
        Database db = Database.Instance();

        for (i = 0; i < db.shipSkills.Length; i++) {
            ListItem item = (ListItem)((GameObject)Instantiate(itemObject, target.position, Quaternion.identity)).GetComponent(typeof(ListItem));
            item.transform.parent = target;
            
            // The entry stores only the skill type and later looks its data back up by casting
            // that type to an index into db.shipSkills.
            item.skill = db.shipSkills[i].type;
            item.list = this;
            items.Add(item);
        }
    }
    
    public override void Start () {
        base.Start();
    }
    
    public virtual void ShowList () {
        
        // Clearing the index here means the first entry's Select has no previous entry to shrink.
        curIndex = -1;
        
        int i = 0;
            
        for (i = 0; i < items.Count; i++) {
            items[i].UpdateState();
            items[i].Shrink(true);
        }
        
        UpdateLayout(true);
        SetOriginPos();
        
        if (items.Count > 0) {
            items[0].Select();   
        }
    }
    
    public virtual void Select (ListItem _item) {
        // The previously expanded entry is collapsed with a tween before the new index is
        // recorded.
        if (curIndex != -1) {
            items[curIndex].Shrink(false);
        }
        
        int i = 0;
        
        // The loop has no break, so a duplicate reference would leave the last match. If no entry
        // matches, curIndex keeps its old value.
        for (i = 0; i < items.Count; i++) {
            if (items[i] == _item) {
                curIndex = i;
            }
        }
    }
    
    public virtual void UpdateLayout (bool _immediate) {
        float totalHeight = 0;
        int i = 0;
        
        for (i = 0; i < items.Count; i++) {
             if (_immediate == true) {
                items[i].transform.localPosition = new Vector3(items[i].transform.localPosition.x, totalHeight, items[i].transform.localPosition.z);
            } else {
                iTween.MoveTo(items[i].gameObject, iTween.Hash("islocal", true,
                                                      "time",0.1f, 
                                                      "y", totalHeight,
                                                      "EaseType", iTween.EaseType.linear));
            }
            
            // Each entry is placed at the running total, and the total then drops by 280 for the
            // selected entry or 160 for the others. With three entries and curIndex 1, the
            // positions are 0, -160 and -440, and the total ends at -600.
            if (i == curIndex) {
                totalHeight -= 280;
            }
            else {
                totalHeight -= 160;
            }
        }
        // Continuing that example, the list size becomes 600 - 545 = 55.
        UpdateSize(-totalHeight - 545);
    }

}
