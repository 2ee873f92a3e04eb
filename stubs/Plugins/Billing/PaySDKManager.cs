// Stand-in for the CMCC billing SDK's callback manager (PaySDKManager): static events the game subscribes to; PaySDK raises the transaction answer.
// No SDK user account exists, so the login/logout/user-name events are never raised.
using System;

public static class PaySDKManager
{
	public static event Action validateCurrTransactionEvent;
	public static event Action cancelCurrTransactionEvent;
	public static event Action userCloseViewEvent;
	public static event Action<string> loginEvent;
	public static event Action logoutEvent;
	public static event Action<string> currentUserNameEvent;

	internal static void Answer(bool paid)
	{
		Action e = paid ? validateCurrTransactionEvent : cancelCurrTransactionEvent;
		if (e != null) foreach (Action a in e.GetInvocationList()) if (!(a.Target is UnityEngine.Object o) || o) a();	// not the handlers of objects Engine.Reset destroyed
	}
}
