/*
 * Reports whether ad content for its ad type is ready. It notifies delegates, Unity events and
 * optionally its own active state when that readiness changes. Awake bridges the serialized Unity
 * events onto the delegates and subscribes to milestone updates whose scope matches the ad type.
 * It then forces one refresh so listeners receive the initial state; later refreshes fire only
 * when readiness differs from the last reported value.
 */
using UnityEngine;

public class AdContentRelay : MonoBehaviour
{
    public delegate void OnContentReadyF();
    public delegate void OnContentNotReadyF();
    public delegate void OnContentReadyChangedF(bool ready);

    [SerializeField]
    private UnityEngine.Events.UnityEvent unityOnContentReady =null;
    [SerializeField]
    private UnityEngine.Events.UnityEvent unityOnContentNotReady =null;
    [SerializeField]
    private bool  hideOnNoAdContent =false;
    [SerializeField]
    private Analytics.AdType            adType =Analytics.AdType.None;
    private bool           wasReady =false;

    public OnContentReadyF     onContentReady;
    public OnContentNotReadyF  onContentNotReady;
    public OnContentReadyChangedF  onContentReadyChanged;

    /// <summary>
    /// The scope is derived from adType on each read, so SetAdType also changes which milestone
    /// updates trigger a refresh.
    /// </summary>
    private string scope { get { return Analytics.GetScopeFromAdType(adType); } }

    private void Awake()
    {
        Observers.system.Listen<SystemObserver.MilestoneUpdated>(this, (ev) =>
        {
            if (ev.milestone.scope != scope)
            {
                return;
            }
            Refresh();
        });

        if (unityOnContentReady != null)
        {
            onContentReady += () =>
            {
                unityOnContentReady.Invoke();
            };
        }
        if (unityOnContentNotReady != null)
        {
            onContentNotReady += () =>
            {
                unityOnContentNotReady.Invoke();
            };
        }

        Refresh(true);
    }

    public Analytics.AdType GetAdType() {
        return adType;
    }

    public void SetAdType(Analytics.AdType adType) {
        this.adType = adType;
        Refresh();
    }

    void OnDestroy()
    {
        // Removes the milestone listener added in Awake.
        Observers.RemoveAll(this);
    }

    /// <summary>
    /// For any ad type other than None, a rewarded ad must be watchable; in every case an ad must
    /// be ready for the scope.
    /// </summary>
    public bool IsReady()
    {
        if (adType != Analytics.AdType.None && !Analytics.CanWatchRewardedAd())
        {
            return false;
        }

        if (!Analytics.IsAdReady(scope))
        {
            return false;
        }

        return true;
    }

    void Refresh(bool force = false)
    {
        bool ready = IsReady();
        if (force || wasReady != ready)
        {
            wasReady = ready;

            if (ready)
            {
                if (onContentReady != null)
                {
                    onContentReady();
                }
            }
            else
            {
                if (onContentNotReady != null)
                {
                    onContentNotReady();
                }
            }

            if (onContentReadyChanged != null)
            {
                onContentReadyChanged(ready);
            }

            // When hiding is enabled, the GameObject's active state follows readiness.
            if (hideOnNoAdContent)
            {
                gameObject.SetActive(ready);
            }
        }
    }
}
