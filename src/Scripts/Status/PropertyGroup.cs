/*
 * Builds a vertical list of property rows under this object, instantiating one prefab per entry
 * and keeping each row's PropertyBlock in blocks. Value rows and text rows both come from
 * CreatePropertyBlock, which places each row from the count before it is added, so add order sets
 * display order.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PropertyGroup : MonoBehaviour
{
    public List<PropertyBlock> blocks;
    public GameObject prefab;
    public float height;

    public virtual void Clear()
    {
        // Emptying the list as well as destroying the rows makes the next added row start again at
        // y 0.
        for (int i = 0; i < blocks.Count; i++) Destroy(blocks[i].gameObject);
        blocks.Clear();
    }

    public virtual void AddValueBlock(string _name, float _point, float _allMaxPoint)
    {
        // Next point 0 makes the difference passed on equal to minus the point, for example -4 for
        // a point of 4.
        AddValueBlock(_name, _point, 0, _point, _allMaxPoint, false);
    }

    public virtual void AddValueBlock(string _name, float _point, float _nextPoint, float _maxPoint, float _allMaxPoint, bool _isUpgradeObj)
    {
        PropertyBlock block = CreatePropertyBlock();
        block.SetValueField(_name, _point, ((_nextPoint - _point)), _maxPoint, _allMaxPoint, _isUpgradeObj);
        blocks.Add(block);
        UpdatePos();
    }

    public virtual void AddTextBlock(string _name, string _text)
    {
        PropertyBlock block = CreatePropertyBlock();
        block.SetTextField(_name, _text);
        blocks.Add(block);
        UpdatePos();
    }

    private PropertyBlock CreatePropertyBlock()
    {
        GameObject obj = (GameObject)Instantiate(prefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
        obj.transform.parent = transform;
        // With two rows already added, a third lands at y -100; x stays at -150.
        obj.transform.localPosition = new Vector3(-150f, blocks.Count * -50, 0f);
        obj.transform.localScale = new Vector3(1, 1, 1);
        return obj.GetComponent(typeof(PropertyBlock)) as PropertyBlock;
    }

    private void UpdatePos()
    {
        float margin = height / blocks.Count;

        for (int i = 0; i < blocks.Count; i++)
        {
        }
    }

    public virtual void Main()
    {
    }
}
