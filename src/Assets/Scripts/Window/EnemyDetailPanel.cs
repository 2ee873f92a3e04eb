/*
 * Shows one enemy type's localized name, description and preview model, pausing the game while
 * open. SetEnemy must run first: it keeps the enemy's preview prefab and type, then destroys the
 * enemy object. HideMenu restores the manager's time scale and saves the type's status as 1.
 */
using UnityEngine;

[System.Serializable]
public class EnemyDetailPanel : BasePanel {
	public GameObject preview;
	
	
	
	public exSpriteFont tName;
	public exSpriteFont tDescription;
	
	public GameObject previewPrefab;
	public EnemyType enemyType;
	
	
	private int status = 0;
	
	public Transform anchor;
	
	public virtual void SetEnemy(Enemy _enemy,int _status){
		previewPrefab = _enemy.preview;
		enemyType = _enemy.type;
		Destroy(_enemy.gameObject);
	}
	
	public override void HideMenu()
	{
		EnemyManager manager = EnemyManager.Instance();
		
		base.HideMenu();
		
		Time.timeScale = EnemyManager.Instance().GetTimeScale();
		
		// Indexing throws if the dictionary has no entry for this enemy type.
		EnemyStatus es = manager.enemyStatusDict[enemyType];
		es.status = 1;
		
		ProfileManager.Instance().SaveEnemyStatus();
		
		manager.HideNewEnemy();
	}
	
	public virtual void ShowDetail(){
		
		if(status != 0)
			return;
		
		if(previewPrefab == null)
			return;
		Time.timeScale = 0;
		
		// Destroying the previous preview keeps only one instance under the anchor across repeated
		// calls.
		if(preview != null)
			Destroy(preview);
		
		if(previewPrefab != null)
		{
			preview = (GameObject)GameObject.Instantiate(previewPrefab,transform.position,Quaternion.identity);
			preview.transform.parent = anchor;
			
			Vector3 localPos = preview.transform.localPosition;
			// Centres the preview on the anchor, offset one unit along z.
			localPos.x = 0;
			localPos.y = 0;
			localPos.z = -1;
			preview.transform.localPosition = localPos;
			
			
		}
		base.ShowMenu();
		tName.text = Language.Get(enemyType.ToString(),"Enemy");
		tDescription.text = Language.Get(enemyType + "_Description","Enemy");
		(tDescription.GetComponent(typeof(WrapText)) as WrapText).Wrap();
		
	}
}
