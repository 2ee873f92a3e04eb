/*
 * Animates a four-corner selection frame on parts[0..3], so parts needs at least four entries.
 * While selected, the corners slide outward from ±60 to ±80 over half a second of unscaled time;
 * while idle, they swing between ±60 and ±50. Select and Unselect switch the RGB of active corners
 * between selectedColor and color, keeping alpha, and Select plays the select sound. Show and Hide
 * change alpha only, and the optional empty sprite pulses its alpha while it is active.
 */
using System;
using UnityEngine;
[Serializable]
public class SelectUI : MonoBehaviour
{
	public exSprite[] parts;
	public bool selected;
	public Color selectedColor = Color.green;
	public Color color = Color.white;
	public exSprite empty;
	public bool show;
	public bool showTwoFrame;
	public float idleToggle;
	public float selectToggle;
	
	public virtual void ShowEmpty ()
	{
		if (!empty.gameObject.activeInHierarchy)
		{
			empty.gameObject.SetActive(true);
		}
	}
	
	public virtual void HideEmpty ()
	{
		if (empty.gameObject.activeInHierarchy)
		{
			empty.gameObject.SetActive(false);
		}
	}
	
	public virtual void Show ()
	{
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i].color = new Color(parts[i].color.r, parts[i].color.g, parts[i].color.b, 1);
		}
	}
	
	public virtual void Hide ()
	{
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i].color = new Color(parts[i].color.r, parts[i].color.g, parts[i].color.b, 0);
		}
	}
	
	public virtual void Update ()
	{
		if (empty.gameObject.activeInHierarchy)
		{
			// Realtime keeps the pulse running even when game time is scaled or paused.
			float alpha = Mathf.PingPong(Time.realtimeSinceStartup, 1f);
			empty.color = new Color(empty.color.r, empty.color.g, empty.color.b, alpha);
		}
		if (selected)
		{
			// A rate of 2 brings selectToggle to 1 after half a second of real time. Vector3.Lerp
			// clamps t, so after that the corners stay at ±80.
			selectToggle += TimerController.realDeltaTime * 2;
			// With showTwoFrame set, parts[0] and parts[3] appear only while selected, and only
			// parts[1] and parts[2] show when idle.
			if (showTwoFrame)
			{
				parts[0].gameObject.SetActive(true);
				parts[3].gameObject.SetActive(true);
			}
			if (parts[0].gameObject.activeInHierarchy)
			{
				parts[0].transform.localPosition = Vector3.Lerp(new Vector3(-60, -60, 0), new Vector3(-80, -80, 0), selectToggle);
			}
			if (parts[1].gameObject.activeInHierarchy)
			{
				parts[1].transform.localPosition = Vector3.Lerp(new Vector3(-60, 60, 0), new Vector3(-80, 80, 0), selectToggle);
			}
			if (parts[2].gameObject.activeInHierarchy)
			{
				parts[2].transform.localPosition = Vector3.Lerp(new Vector3(60, -60, 0), new Vector3(80, -80, 0), selectToggle);
			}
			if (parts[3].gameObject.activeInHierarchy)
			{
				parts[3].transform.localPosition = Vector3.Lerp(new Vector3(60, 60, 0), new Vector3(80, 80, 0), selectToggle);
			}
		}
		else
		{
			// Doubling the time makes the idle cycle one second long. For example, at 0.25s
			// idleToggle is 0.5, which puts the corners at ±55.
			idleToggle = Mathf.PingPong(Time.realtimeSinceStartup * 2, 1);
			if (showTwoFrame)
			{
				parts[0].gameObject.SetActive(false);
				parts[3].gameObject.SetActive(false);
			}
			if (parts[0].gameObject.activeInHierarchy)
			{
				parts[0].transform.localPosition = Vector3.Lerp(new Vector3(-60, -60, 0), new Vector3(-50, -50, 0), idleToggle);
			}
			if (parts[1].gameObject.activeInHierarchy)
			{
				parts[1].transform.localPosition = Vector3.Lerp(new Vector3(-60, 60, 0), new Vector3(-50, 50, 0), idleToggle);
			}
			if (parts[2].gameObject.activeInHierarchy)
			{
				parts[2].transform.localPosition = Vector3.Lerp(new Vector3(60, -60, 0), new Vector3(50, -50, 0), idleToggle);
			}
			if (parts[3].gameObject.activeInHierarchy)
			{
				parts[3].transform.localPosition = Vector3.Lerp(new Vector3(60, 60, 0), new Vector3(50, 50, 0), idleToggle);
			}
		}
	}
	
	public virtual void Select ()
	{
		// The early return stops a repeat call from replaying the sound and restarting the outward
		// slide from 0.
		if (selected)
		{
			return;
		}
		selected = true;
		selectToggle = 0;
		AudioManager am = AudioManager.Instance();
		am.PlaySound(am.selectClip);
		for (int i = 0; i < parts.Length; i++)
		{
			// Inactive corners keep their old tint, so a corner that later turns active, such as
			// through showTwoFrame, shows whatever color it last had.
			if (parts[i].gameObject.activeInHierarchy)
			{
				// The three assignments replace r, g and b one at a time and keep the alpha set by
				// Show or Hide.
				parts[i].color = new Color(selectedColor.r, parts[i].color.g, parts[i].color.b, parts[i].color.a);
				parts[i].color = new Color(parts[i].color.r, selectedColor.g, parts[i].color.b, parts[i].color.a);
				parts[i].color = new Color(parts[i].color.r, parts[i].color.g, selectedColor.b, parts[i].color.a);
			}
		}
	}
	
	public virtual void Unselect ()
	{
		if (!selected)
		{
			return;
		}
		selected = false;
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i].gameObject.activeInHierarchy)
			{
				parts[i].color = new Color(color.r, parts[i].color.g, parts[i].color.b, parts[i].color.a);
				parts[i].color = new Color(parts[i].color.r, color.g, parts[i].color.b, parts[i].color.a);
				parts[i].color = new Color(parts[i].color.r, parts[i].color.g, color.b, parts[i].color.a);
			}
		}
	}
	
	public virtual void Main ()
	{
	}
}
