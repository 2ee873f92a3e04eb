/*
 * Plain data for one reward: its type, a ship skill, item details and an amount.
 */
using UnityEngine;

public class CReward
{
	public ERewardType rewardType;
	public ShipSkillType item;
	public Item itemInfo;
	public int amount;
}
