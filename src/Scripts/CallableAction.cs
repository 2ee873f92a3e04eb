/*
 * Adapts an Action to Boo's ICallable: Call ignores its arguments, runs the action if non-null,
 * and returns null.
 */
using System;
using Boo.Lang;

public class CallableAction : ICallable
{
	private readonly Action action;

	public CallableAction(Action _action)
	{
		action = _action;
	}

	public object Call(object[] args)
	{
		if (action != null)
		{
			action();
		}
		return null;
	}
}
