/*
 * Makes a ScrollingList snap to equal-sized blocks. The block range is derived from the base start
 * and end bounds plus the margins. When a drag ends, the index is recomputed from the target's
 * position. If it changed, the listener is called and a sound plays, and the target then tweens to
 * that block's center. SetIndex places the target instantly, while MoveToIndex animates over 0.1
 * seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class ScrollingBlockList : ScrollingList
{
	public int blockNum;

	public float startMargin;

	public float endMargin;

	public float scrollingMargin;

	public float blockSize;

	public Boo.Lang.ICallable afterSetIndexFunc;

	private int index;

	private float blockListStart;

	private float blockListEnd;

	/// <summary>
	/// Sets the drag-release callback and derives the block range before the first index is read.
	/// </summary>
	public override void Awake()
	{
		releaseFunc = new CallableAction(EndScrolling);
		UpdateBlockRange();
		UpdateIndex();
	}

	public override void Start()
	{
		base.Start();
	}

	public virtual int GetIndex()
	{
		return index;
	}

	/// <summary>
	/// Block i's center sits at blockListStart - (i + 0.5) * blockSize vertically. With
	/// blockListStart 0 and blockSize 100, i = 2 puts y at -250. Horizontally the position is
	/// -blockListEnd - (i + 0.5) * blockSize.
	/// </summary>
	public virtual void SetIndex(int _index)
	{
		index = Mathf.Clamp(_index, 0, blockNum - 1);
		if (direction == ScrollingDirection.Vertical)
		{
			target.transform.localPosition = new Vector3(target.transform.localPosition.x, blockListStart - ((float)_index + 0.5f) * blockSize, target.transform.localPosition.z);
		}
		else
		{
			target.transform.localPosition = new Vector3(0f - blockListEnd - ((float)_index + 0.5f) * blockSize, target.transform.localPosition.y, target.transform.localPosition.z);
		}
	}

	public virtual void MoveToIndex(int _index)
	{
		index = Mathf.Clamp(_index, 0, blockNum - 1);
		if (direction == ScrollingDirection.Vertical)
		{
			iTween.MoveTo(target.gameObject, iTween.Hash("islocal", true, "y", blockListStart - ((float)_index + 0.5f) * blockSize, "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
		}
		else
		{
			iTween.MoveTo(target.gameObject, iTween.Hash("islocal", true, "x", 0f - blockListEnd - ((float)_index + 0.5f) * blockSize, "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
		}
	}

	/// <summary>
	/// Shrinks the scroll bound by one block, end when vertical and start when horizontal, then
	/// re-derives the block range. An index outside the current range is ignored.
	/// </summary>
	public virtual void RemoveBlock(int _blockIndex)
	{
		if (_blockIndex >= 0 && _blockIndex < blockNum)
		{
			blockNum--;
			if (direction == ScrollingDirection.Vertical)
			{
				end -= blockSize;
			}
			else
			{
				start -= blockSize;
			}
			UpdateBlockRange();
		}
	}

	/// <summary>
	/// Snaps the target back to a block center even when the index did not change.
	/// </summary>
	public virtual void EndScrolling()
	{
		int oldIndex = index;
		UpdateIndex();
		if (index != oldIndex)
		{
			AfterSetIndex();
			AudioManager.Instance().PlaySound(AudioManager.Instance().menuPush);
		}
		MoveToIndex(index);
	}

	private void UpdateBlockRange()
	{
		blockListStart = start - startMargin;
		blockListEnd = end + endMargin;
	}

	/// <summary>
	/// Vertically, the index is the truncated distance from blockListStart divided by blockSize.
	/// Horizontally, it steps by one when the position is inside the next or previous block, or
	/// within scrollingMargin of it. Otherwise it is computed straight from the position. For
	/// example, with blockListEnd 0, blockSize 100, margin 20 and index 0, any x between -200 and
	/// -80 gives index 1. The result is clamped to 0..blockNum-1.
	/// </summary>
	private void UpdateIndex()
	{
		int curIndex = default(int);
		float posX = default(float);
		if (direction == ScrollingDirection.Vertical)
		{
			index = (int)((blockListStart - target.transform.localPosition.y) / blockSize);
		}
		else
		{
			curIndex = index;
			posX = target.transform.localPosition.x;
			if (!(posX <= 0f - blockListEnd - (float)(curIndex + 2) * blockSize) && !(posX >= 0f - blockListEnd - ((float)(curIndex + 1) * blockSize - scrollingMargin)))
			{
				index++;
			}
			else if (!(posX <= 0f - blockListEnd - ((float)curIndex * blockSize + scrollingMargin)) && !(posX >= 0f - blockListEnd - (float)(curIndex - 1) * blockSize))
			{
				index--;
			}
			else
			{
				index = (int)((0f - blockListEnd - target.transform.localPosition.x) / blockSize);
			}
		}
		index = Mathf.Clamp(index, 0, blockNum - 1);
	}

	/// <summary>
	/// Passes an empty argument array and does nothing if no listener is set.
	/// </summary>
	private void AfterSetIndex()
	{
		if (afterSetIndexFunc != null)
		{
			afterSetIndexFunc.Call(new object[0]);
		}
	}
}
