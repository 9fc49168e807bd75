/*
 * Shows a banner for each completed achievement, one at a time. Init subscribes to the completion
 * signal. Add shows the banner at once when the banner UI exists and is idle, and queues it
 * otherwise. Update dequeues the next entry once the UI is free and the localization manager
 * exists.
 */
using BELMEZA;
using System.Collections.Generic;
using UnityEngine;

public class AchievementBanners : MonoBehaviour
{
    private Achievements parent;
    private Queue<Achievement> bannerQueue;

    public bool bannerActive { get { return bannerUI != null ? bannerUI.gameObject.activeSelf : false; } }
    public AchievementBannerUI bannerUI { get { return AchievementBannerUI.Instance; } }

    public void Init(Achievements parent)
    {
        this.parent = parent;
        bannerQueue = new Queue<Achievement>();
        Observers.system.ListenSignal<SystemObserver.AchievementComplete>(this, (ev) =>
        {
            Add(ev.achievement);
        });
    }

    public void Add(Achievement achievement)
    {
        // With no banner UI present, achievements are queued rather than dropped.
        if (bannerUI != null && !bannerActive)
        {
            Show(achievement);
        }
        else
        {
            bannerQueue.Enqueue(achievement);
        }
    }

    private bool TryShowNext()
    {
        if (bannerQueue.Count == 0) return false;
        if (bannerUI == null || bannerActive) return false;
        // Queued banners also wait until LocManager.Instance exists.
        if (LocManager.Instance == null) return false;
        Show(bannerQueue.Dequeue());
        return true;
    }

    private void Show(Achievement achievement)
    {
        if (bannerUI == null)
        {
            Debug.LogWarning(string.Format("Showing achievement {0} banner, but no container was found", achievement.def.id));
            return;
        }
        bannerUI.Show(achievement);
    }

    private void Update()
    {
        TryShowNext();
    }
}
