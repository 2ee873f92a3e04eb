using System;

/// <summary>
/// Wraps a parameterless method as a callable for button and back-key handlers.
/// </summary>
public class ActionCallable : Boo.Lang.ICallable
{
    private readonly Action action;

    public ActionCallable(Action action)
    {
        this.action = action;
    }

    /// <summary>
    /// A null action makes Call do nothing; the result is always null.
    /// </summary>
    public object Call(object[] args)
    {
        if (action != null)
            action();
        return null;
    }
}
