/*
 * A ship selection board that also stores the chosen ship's id as the player's current ship and
 * can destroy its ship objects.
 */
using UnityEngine;

[System.Serializable]
public class ShipSelectBoard : ShipBoard
{
	public CatTeamBar catTeamBar;
	public CatSelectBar catSelectBar;
	public ShipSkillSelectSlot skillSlot;
	
	public override void Awake()
	{
		base.Awake();
	}	
	
	public override void SelectShip ()
	{
		base.SelectShip();
		
		data.player.curShip = ships[shipIndex].id;
	}
	
	public override void GetShip ()
	{
		base.GetShip ();
	}
	
	/// <summary>
	/// Setting ships to null after destroying each one makes a second call do nothing.
	/// </summary>
	public virtual void DestroyShips ()
	{
		if(ships!=null)
		{
			int i;
			for(i = 0; i < ships.Length; i++)
				Destroy( ships[i].gameObject );
			ships = null;
			Debug.Log("Destroy ships");
		}
	}
}
