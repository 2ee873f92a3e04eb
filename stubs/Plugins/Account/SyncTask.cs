// Stand-in for the account service's cloud-save task (SyncTask) and its native callback adapter (UniCallback_Action_object_object).
using System;

public class SyncTask
{
	public string candidateRemoteContent;
	public bool hasConflict;
}

public static class UniCallback_Action_object_object
{
	public static Action<object, object> Adapt(Action<object, object> callback)
	{
		return (a, b) => callback(a, b);
	}
}
