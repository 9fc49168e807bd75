// Stand-in helper for the Upsight SDK (no SDK counterpart): a hidden object that runs queued SDK callbacks on later frames.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class UpsightPump : MonoBehaviour
{
    private struct Pending
    {
        public int frame;
        public string key;
        public Action action;
    }

    private static UpsightPump instance;
    private readonly List<Pending> pending = new List<Pending>();

    // Runs action on the first frame after the current one.
    public static void Later(string key, Action action)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("UpsightPump");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UpsightPump>();
        }
        instance.pending.Add(new Pending { frame = Time.frameCount, key = key, action = action });
    }

    public static void Cancel(string key)
    {
        if (instance != null)
        {
            instance.pending.RemoveAll(p => p.key == key);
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
