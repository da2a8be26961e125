using System;
using System.Collections.Generic;

/// <summary>
/// Static event bus: listeners are kept per event name, with 0 to 3 typed arguments.
/// </summary>
public static class Messenger
{
    /// <summary>
    /// One combined delegate per event name; its runtime type fixes the signature that listeners
    /// and dispatches under that name must use. A name with no listeners has no entry.
    /// </summary>
    private static Dictionary<string, Delegate> m_events = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Action handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Action<T> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T, U>(string eventType, Action<T, U> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T, U, V>(string eventType, Action<T, U, V> handler)
    {
        Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Action<T> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T, U>(string eventType, Action<T, U> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T, U, V>(string eventType, Action<T, U, V> handler)
    {
        Remove(eventType, handler);
    }

    public static void DispatchEvent(string eventType)
    {
        Action callback = Get(eventType) as Action;
        if (callback != null)
        {
            // Listeners run in the order they were added. If one throws, the ones after it are not
            // called.
            callback();
        }
    }

    public static void DispatchEvent<T>(string eventType, T arg1)
    {
        Action<T> callback = Get(eventType) as Action<T>;
        if (callback != null)
        {
            callback(arg1);
        }
    }

    public static void DispatchEvent<T, U>(string eventType, T arg1, U arg2)
    {
        Action<T, U> callback = Get(eventType) as Action<T, U>;
        if (callback != null)
        {
            callback(arg1, arg2);
        }
    }

    public static void DispatchEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        Action<T, U, V> callback = Get(eventType) as Action<T, U, V>;
        if (callback != null)
        {
            callback(arg1, arg2, arg3);
        }
    }

    /// <summary>
    /// Listeners of one event must share a signature: Delegate.Combine throws otherwise.
    /// </summary>
    private static void Add(string eventType, Delegate handler)
    {
        Delegate current;
        // An absent name leaves current null, and Delegate.Combine(null, handler) returns just
        // handler.
        m_events.TryGetValue(eventType, out current);
        // Adding the same handler twice makes it run twice per dispatch.
        m_events[eventType] = Delegate.Combine(current, handler);
    }

    /// <summary>
    /// Removing a listener that was never added (under that name and signature) does nothing.
    /// </summary>
    private static void Remove(string eventType, Delegate handler)
    {
        Delegate current;
        // A handler of another delegate type leaves the entry untouched.
        if (m_events.TryGetValue(eventType, out current) && current.GetType() == handler.GetType())
        {
            current = Delegate.Remove(current, handler);
            if (current == null)
            {
                // Dropping the emptied entry lets the name take listeners of another signature
                // later.
                m_events.Remove(eventType);
            }
            else
            {
                m_events[eventType] = current;
            }
        }
    }

    /// <summary>
    /// A dispatch whose argument types differ from the listeners' reaches none of them.
    /// </summary>
    private static Delegate Get(string eventType)
    {
        Delegate current;
        m_events.TryGetValue(eventType, out current);
        return current;
    }
}
