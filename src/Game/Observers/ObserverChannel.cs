// Shared base of the Observers channels (missing from the scripts): listeners per event type, removed by owner.
using System;
using System.Collections.Generic;

public abstract class ObserverChannel
{
    private class Listener
    {
        public object owner;
        public Action<IEvent> callback;
        public bool once;
        public bool removed;
    }

    private readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

    public void Listen<T>(object owner, Action<T> cb) where T : IEvent
    {
        Add(typeof(T), owner, ev => cb((T)ev), false);
    }

    public void ListenSignal<T>(object owner, Action<T> cb) where T : IEvent
    {
        Add(typeof(T), owner, ev => cb((T)ev), false);
    }

    public void ListenOnce<T>(object owner, Action<T> cb) where T : IEvent
    {
        Add(typeof(T), owner, ev => cb((T)ev), true);
    }

    public void Listen(Type eventType, object owner, Action<IEvent> cb)
    {
        Add(eventType, owner, cb, false);
    }

    public void Dispatch<T>(T ev) where T : IEvent
    {
        List<Listener> list;
        if (!listeners.TryGetValue(ev.GetType(), out list))
        {
            return;
        }

        // callbacks may add or remove listeners (and dispatch again): walk a snapshot
        foreach (var listener in list.ToArray())
        {
            if (listener.removed)
            {
                continue;
            }
            if (listener.once)
            {
                Remove(list, listener);
            }
            listener.callback(ev);
        }
    }

    public void RemoveAll(object owner)
    {
        foreach (var list in listeners.Values)
        {
            foreach (var listener in list.ToArray())
            {
                if (listener.owner == owner)
                {
                    Remove(list, listener);
                }
            }
        }
    }

    internal void RemoveAllOwned()
    {
        foreach (var list in listeners.Values)
        {
            foreach (var listener in list.ToArray())
            {
                if (listener.owner != null)
                {
                    Remove(list, listener);
                }
            }
        }
    }

    private void Add(Type eventType, object owner, Action<IEvent> cb, bool once)
    {
        List<Listener> list;
        if (!listeners.TryGetValue(eventType, out list))
        {
            list = new List<Listener>();
            listeners.Add(eventType, list);
        }
        list.Add(new Listener() { owner = owner, callback = cb, once = once });
    }

    private void Remove(List<Listener> list, Listener listener)
    {
        listener.removed = true;
        list.Remove(listener);
    }
}
