// Stand-in helper for the Upsight SDK (no SDK counterpart): a hidden object that runs queued SDK callbacks on later frames.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class UpsightPump : MonoBehaviour
{
    private struct Pending
    {
        public int frame;
        public string scope;
        public Action action;
    }

    private static UpsightPump instance;
    private readonly List<Pending> pending = new List<Pending>();

    // Runs action on the first frame after the current one.
    public static void Later(string scope, Action action)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("UpsightPump");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UpsightPump>();
        }
        instance.pending.Add(new Pending { frame = Time.frameCount, scope = scope, action = action });
    }

    public static void Cancel(string scope)
    {
        if (instance != null)
        {
            instance.pending.RemoveAll(p => p.scope == scope);
        }
    }

    private void Update()
    {
        List<Pending> due = pending.FindAll(p => p.frame < Time.frameCount);
        pending.RemoveAll(p => p.frame < Time.frameCount);
        foreach (Pending p in due)
        {
            p.action();
        }
    }
}
