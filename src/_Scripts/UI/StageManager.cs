/*
 * On Awake, points each child BuildingLoop (including inactive ones) at the camera's scroll
 * bounds. Loops whose name contains "meteorite_" use the second left/right pair.
 */
using UnityEngine;

[System.Serializable]
public class StageManager : MonoBehaviour
{
			public Background[] bg;
	
			void Awake()
			{
						// Passing true includes inactive children, so loops disabled at load are
						// configured too.
						Component[] bd = GetComponentsInChildren(typeof(BuildingLoop),true);
						foreach(BuildingLoop ui in bd)
						{
								if(ui.name.Contains("meteorite_"))
								{
									ui.start = CameraController.Instance().left2;
									ui.end = CameraController.Instance().right2;
								}
								else
								{
									ui.start = CameraController.Instance().left;
									ui.end = CameraController.Instance().right;
								}
						
						}
			}
	
			void Start()
			{
			}
			
			void Update()
			{
			}
			
}
