// What GameManager.RecordLevelInfo hands to Stats.Analytics.LogLevelFinished for a finished or failed level.
using System.Collections;

[System.Serializable]
public class LevelRecord
{
	public string levelName;
	public string levelMode;
	public Hashtable catConfig;
	public Hashtable shipConfig;
	public bool isSucceeded;
}
