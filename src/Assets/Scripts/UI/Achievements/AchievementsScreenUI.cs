/*
 * Lists the daily active achievements in up to three sections, each with a header: ready to claim,
 * in progress, and claimed. Refresh clears the scroll content and rebuilds every row. It runs on
 * enable and again when an achievement completes or a claim animation finishes, so a claimed row
 * moves into the claimed section. Update redraws the daily countdown once per second, and a
 * separate scrollbar is kept in step with the scroll view in both directions. OnDisable removes
 * the listeners, the spawned background and all rows, and restores the currency plus button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using enums.ui;

[RequireComponent(typeof(Panel))]
public class AchievementsScreenUI : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private GameObject headerPrefab;
    [SerializeField]
    private GameObject itemPrefab;
    [SerializeField]
    private Text timeLeftText;
    [SerializeField]
    private GameObject infoPopup;

    [Space]

    [SerializeField]
    private Scrollbar scrollbar;

    /// <summary>
    /// Holds the last Unix second the countdown was written, so Update redraws once per second
    /// rather than every frame.
    /// </summary>
    private long lastTime;
    private GameObject background;

    void OnEnable()
    {
        Analytics.areaTracker.Enter("achievements");

        // The scroll view starts at the top (1) and the inverted scrollbar at 0, matching the
        // mapping in OnScrollbarChanged.
        scrollRect.verticalNormalizedPosition = 1f;
        scrollbar.value = 0;

        Refresh();

        Observers.system.ListenSignal<SystemObserver.AchievementComplete>(this, (SystemObserver.AchievementComplete ev) =>
        {
            Refresh();
        });

        Observers.system.ListenSignal<SystemObserver.AchievementClaimAnimComplete>(this, (SystemObserver.AchievementClaimAnimComplete ev) =>
        {
            Refresh();
        });

        // The currency plus button is hidden while this screen is open and shown again in
        // OnDisable.
        MapController.Instance.uiCurrency.TryShowPlusButton(false);

        background = OverworldLogic.SpawnUIBackground(transform);
    }

    void OnDisable()
    {
        Analytics.areaTracker.Exit("achievements");

        // Clears the DarkenatorUI stack that ShowInfoPopup pushes onto, so closing the screen with
        // the popup open leaves no overlay behind.
        DarkenatorUI.Instance.Clear();

        Observers.RemoveAll(this);

        MapController.Instance.uiCurrency.TryShowPlusButton(true);

        Destroy(background);
        // Rows are destroyed so the next enable builds them again from current state.
        Helpers.RemoveAllChildren(scrollRect.content);
    }

    void Update()
    {
        long time = Helpers.UnixSecondsNow();
        if (time != lastTime)
        {
            long timeLeft = SaveState.daily.GetTimeRemaining();
            var span = TimeSpan.FromSeconds(timeLeft);

            // Only hours, minutes and seconds are shown, so whole days drop out: 90061 seconds (1
            // day, 1 h, 1 min, 1 s) displays as 01:01:01.
            timeLeftText.text = String.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds, span.Milliseconds);
            lastTime = time;
        }
    }

    public void OnScrollbarChanged()
    {
        // Scrollbar value 0 is the top, so it is the inverse of the normalized position: a value
        // of 0.25 gives a position of 0.75.
        scrollRect.verticalNormalizedPosition = 1 - scrollbar.value;
    }

    public void OnScrollRectChanged()
    {
        scrollbar.value = 1f - scrollRect.verticalNormalizedPosition;
    }

    void Refresh()
    {
        Helpers.RemoveAllChildren(scrollRect.content);

        var readyForClaimList = new System.Collections.Generic.List<Achievement>();
        var unfinishedList = new System.Collections.Generic.List<Achievement>();
        var finishedList = new System.Collections.Generic.List<Achievement>();
        // Claimed is checked first, so a claimed achievement goes to the finished list without
        // IsComplete being checked.
        foreach (var achievement in Unlockables.achievements.dailyActiveList)
        {
            if (achievement.IsClaimed())
            {
                finishedList.Add(achievement);
            }
            else
            {
                if (achievement.IsComplete())
                {
                    readyForClaimList.Add(achievement);
                }
                else
                {
                    unfinishedList.Add(achievement);
                }
            }
        }

        // Each list is sorted on its own, so the section order stays fixed whatever the sort does.
        Unlockables.achievements.Sort(readyForClaimList);
        Unlockables.achievements.Sort(unfinishedList);
        Unlockables.achievements.Sort(finishedList);

        // Empty sections get no header.
        if (readyForClaimList.Count > 0)
        {
            AddHeader(LocManager.Instance.Get(LocManager.Categories.Overworld, "achievement_header_completed"));
            Add(readyForClaimList);
        }

        if (unfinishedList.Count > 0)
        {
            AddHeader(LocManager.Instance.Get(LocManager.Categories.Overworld, "achievement_header_in_progress"));
            Add(unfinishedList);
        }

        if (finishedList.Count > 0)
        {
            AddHeader(LocManager.Instance.Get(LocManager.Categories.Overworld, "achievement_header_claimed"));
            Add(finishedList);
        }
    }

    public void AddHeader(string title)
    {
        GameObject go = Instantiate(headerPrefab);
        // Passing false keeps the prefab's local layout under the content instead of its world
        // position.
        go.transform.SetParent(scrollRect.content.transform, false);

        var header = go.GetComponent<AchievementsHeaderUI>();
        header.SetText(title);
    }

    public void Add(System.Collections.Generic.List<Achievement> achievements)
    {
        foreach(var achievement in achievements)
        {
            Add(achievement);
        }
    }

    public void Add(Achievement achievement)
    {
        GameObject go = Instantiate(itemPrefab);
        go.transform.SetParent(scrollRect.content.transform, false);

        var item = go.GetComponent<AchievementsItemUI>();
        item.Populate(achievement);
    }

    public void ShowInfoPopup()
    {
        // Pushes an overlay whose press closes the popup. HideInfoPopup pops it again.
        DarkenatorItemUI darkenator = DarkenatorUI.Instance.Push(500);
        darkenator.onPressed += () =>
        {
            HideInfoPopup();
        };

        infoPopup.SetActive(true);
        infoPopup.GetComponent<Animator>().Play("On");
    }

    /// <summary>
    /// The popup is only animated "Off" here and is not deactivated.
    /// </summary>
    public void HideInfoPopup()
    {
        DarkenatorUI.Instance.Pop();
        infoPopup.GetComponent<Animator>().Play("Off");
    }
}
