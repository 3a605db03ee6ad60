/*
 * Delivers string-typed events to callbacks registered against a target object, with the target
 * matched by reference. DispatchEvent walks a copy of the list, so callbacks may add or remove
 * listeners while it runs.
 */
using System;
using System.Collections.Generic;

namespace ZALMERIOEngine.Managers;

public class EventManager : ManagerTemplate<EventManager>
{
    private List<Tuple<object, string, Action<object[]>>> listeners = new List<Tuple<object, string, Action<object[]>>>();

    public void AddEventListener(object target, string type, Action<object[]> listener)
    {
        listeners.Add(Tuple.Create(target, type, listener));
    }

    public void RemoveEventListener(object target, string type, Action<object[]> listener)
    {
        // Tuples compare their items with Equals, and delegates with the same method and target
        // are equal, so a fresh method group removes an earlier registration. Each duplicate add
        // needs its own remove.
        listeners.Remove(Tuple.Create(target, type, listener));
    }

    public void DispatchEvent(object target, string type, params object[] args)
    {
        foreach (Tuple<object, string, Action<object[]>> listener in listeners.ToArray())
        {
            if (listener.Item1 == target && listener.Item2 == type)
            {
                listener.Item3(args);
            }
        }
    }
}
