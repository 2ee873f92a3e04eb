/*
 * Data for one ship skill item: its type, graphics, prices and count, starting in the Locked
 * state.
 */
using UnityEngine;
using System;

	[System.Serializable]
	public class ShipSkillData{
		public int level;
		
		public ShipSkillType type;
		public exSprite graphics;
		public ItemState itemState;
		public GameObject skillObj;
		public int fish;
		public int coins;
		public int count;
		
		
		public GameObject preview;
		
		public ShipSkillData(){
			itemState = ItemState.Locked;
		}
	}
