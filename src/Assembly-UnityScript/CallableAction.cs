/*
 * Wraps a parameterless Action as a Boo ICallable so it can be stored in callback fields; Call
 * runs the action when one was given and always returns null.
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

    public override bool Equals(object obj)
    {
        CallableAction other = obj as CallableAction;
        // Two wrappers are equal when their delegates are equal, so a fresh wrapper of the same
        // method on the same object matches an earlier one.
        return other != null && Equals(action, other.action);
    }

    public override int GetHashCode()
    {
        return action != null ? action.GetHashCode() : 0;
    }
}
