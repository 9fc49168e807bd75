using System;
using UnityEngine;

/// <summary>
/// Tells every registered localised label to refresh its text (after a minigame, and whenever strings are loaded).
/// </summary>
public class LocNotifier : MonoBehaviour
{
    public static LocNotifier instance;

    public event Action OnRefreshTextEvent;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        Observers.system.Listen<SystemObserver.RefreshLocales>(this, (ev) => RefreshAllLocalizedText());
    }

    private void OnDestroy()
    {
        Observers.RemoveAll(this);
    }

    public void RefreshAllLocalizedText()
    {
        if (OnRefreshTextEvent != null)
        {
            OnRefreshTextEvent();
        }
    }
}
