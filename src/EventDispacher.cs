/*
 * Provides a publish/subscribe hub keyed by event name, in three forms: no argument, one argument
 * and two arguments. Each form keeps its own static table that maps a name to one combined
 * multicast delegate. A listener added through EventDispacher<string> is reached only by Dispatch
 * on that same form with the same name. Adding and removing lock the table, and Dispatch runs
 * every handler for the name synchronously, in the order the handlers were added.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventDispacher
{
    /// <summary>
    /// A key holds null only briefly inside AddListener, because RemoveListener deletes the key as
    /// soon as its last handler is removed.
    /// </summary>
    private static Dictionary<string, System.Delegate> eventTable = new Dictionary<string, System.Delegate>();

    public static void AddListener(string eventType, Callback handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType) == false)
            {
                eventTable.Add(eventType, null);
            }
            // Delegate.Combine with a null first operand returns the handler itself. Adding the
            // same handler twice puts it in the invocation list twice, so it runs twice on each
            // dispatch.
            eventTable[eventType] = (Callback)System.Delegate.Combine(eventTable[eventType], handler);
        }
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType))
            {
                // Delegate.Remove drops only the last matching occurrence, so a handler added
                // twice needs two removals. Removing a handler that was never added leaves the
                // list unchanged.
                eventTable[eventType] = (Callback)System.Delegate.Remove(eventTable[eventType], handler);

                if (eventTable[eventType] == null)
                {
                    eventTable.Remove(eventType);
                }
            }
        }
    }

    public static void Dispatch(string eventType)
    {
        System.Delegate d;
        // An unknown name, or one whose listeners have all been removed, makes Dispatch do
        // nothing.
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback callback = d as Callback;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
public static class EventDispacher<T>
{
    /// <summary>
    /// Each closed generic type, such as EventDispacher&lt;int&gt; and
    /// EventDispacher&lt;string&gt;, gets its own copy of this static table, so the same event name
    /// in two forms refers to two separate lists.
    /// </summary>
    private static Dictionary<string, System.Delegate> eventTable = new Dictionary<string, System.Delegate>();

    public static void AddListener(string eventType, Callback<T> handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType) == false)
            {
                eventTable.Add(eventType, null);
            }
            eventTable[eventType] = (Callback<T>)System.Delegate.Combine(eventTable[eventType], handler);
        }
    }
    public static void RemoveListener(string eventType, Callback<T> handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType))
            {
                eventTable[eventType] = (Callback<T>)System.Delegate.Remove(eventTable[eventType], handler);

                if (eventTable[eventType] == null)
                {
                    eventTable.Remove(eventType);
                }
            }
        }
    }
    public static void Dispatch(string eventType, T arg1)
    {
        System.Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // The as cast gives null if the stored delegate has a different type, and in that case
            // no handler runs.
            Callback<T> callback = d as Callback<T>;
            if (callback != null)
            {
                callback(arg1);
            }

        }
    }
}
public static class EventDispacher<T, U>
{

    private static Dictionary<string, System.Delegate> eventTable = new Dictionary<string, System.Delegate>();

    public static void AddListener(string eventType, Callback<T, U> handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType) == false)
            {
                eventTable.Add(eventType, null);
            }
            eventTable[eventType] = (Callback<T, U>)System.Delegate.Combine(eventTable[eventType], handler);
        }
    }

    public static void RemoveListener(string eventType, Callback<T, U> handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType))
            {
                eventTable[eventType] = (Callback<T, U>)System.Delegate.Remove(eventTable[eventType], handler);

                if (eventTable[eventType] == null)
                {
                    eventTable.Remove(eventType);
                }
            }
        }
    }

    public static void Dispatch(string eventType, T arg1, U arg2)
    {
        System.Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback<T, U> callback = d as Callback<T, U>;
            if (callback != null)
            {
                callback(arg1, arg2);
            }

        }
    }

}
