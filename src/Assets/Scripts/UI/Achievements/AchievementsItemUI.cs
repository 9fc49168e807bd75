/*
 * Draws one row of the achievements list. Populate binds an achievement, and Refresh picks one of
 * three bar containers (fill, claim, complete), sets the icons and sets the animator flags from
 * whether the achievement is complete and claimed. While enabled, the row listens for completion
 * and claim signals and reacts only to its own achievement. OnClaimPressAnimComplete hides the
 * row, disables its animator and dispatches a signal saying the claim animation finished.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class AchievementsItemUI : MonoBehaviour
{
    [SerializeField]
    private GameObject defaultFillBarContainer;
    [SerializeField]
    private GameObject claimBarContainer;
    [SerializeField]
    private GameObject completeBarContainer;

    [Space]

    [SerializeField]
    private Text desc;
    [SerializeField]
    private Image rewardIcon;

    [Space]

    [SerializeField]
    private GameObject completedIcon;
    [SerializeField]
    private GameObject claimButton;

    private bool populated;
    private Achievement achievement;

    private Animator animator;

    public void Populate(Achievement achievement)
    {
        populated = true;
        this.achievement = achievement;

        animator = GetComponent<Animator>();

        Refresh();
    }

    /// <summary>
    /// Refresh returns early until Populate has run, so an enable before Populate only registers
    /// the listeners.
    /// </summary>
    void OnEnable()
    {
        Refresh();

        Observers.system.ListenSignal<SystemObserver.AchievementComplete>(this, (SystemObserver.AchievementComplete ev) =>
        {
            if(ev.achievement == achievement)
            {
                Refresh();
            }
        });

        // A claim plays the claim animation instead of redrawing the row.
        Observers.system.ListenSignal<SystemObserver.AchievementClaimed>(this, (SystemObserver.AchievementClaimed ev) =>
        {
            if (ev.achievement == achievement)
            {
                animator.SetTrigger("Claim");
                animator.SetBool("Claimed", true);
            }
        });
    }

    /// <summary>
    /// Listeners are registered with this component as owner in OnEnable and removed here, so each
    /// enable is paired with one removal.
    /// </summary>
    void OnDisable()
    {
        Observers.RemoveAll(this);
    }

    public void Refresh()
    {
        if (!populated)
            return;

        populated = true;

        GameObject barContainer = defaultFillBarContainer;

        bool complete = achievement.IsComplete();
        bool claimed = achievement.IsClaimed();

        // A complete achievement always shows a full bar, whatever GetProgress reports.
        float progress = complete ? 1 : achievement.GetProgress();

        animator.SetBool("Completed", complete);
        animator.SetBool("Claimed", claimed);

        // Complete and claimed shows the completed icon, complete and unclaimed shows the claim
        // button, and incomplete shows the reward icon.
        completedIcon.SetActive(complete && claimed);
        claimButton.SetActive(complete && !claimed);
        rewardIcon.gameObject.SetActive(!complete);

        if (complete)
        {
            if (claimed)
                barContainer = completeBarContainer;
            else
                barContainer = claimBarContainer;

            // The completion animation plays only on the first refresh after completion, because
            // the flag is set on the achievement's saveData right after the trigger.
            if(!achievement.saveData.hasSeenCompleteAnim.value)
            {
                animator.SetTrigger("Complete");
                achievement.saveData.hasSeenCompleteAnim.value = true;
            }
        }

        // All three bars are hidden first, so only the chosen container stays active.
        defaultFillBarContainer.SetActive(false);
        claimBarContainer.SetActive(false);
        completeBarContainer.SetActive(false);

        barContainer.SetActive(true);
        // A bar container without a Slider just skips the progress value.
        Slider slider = barContainer.GetComponentInChildren<Slider>();
        if(slider != null)
        {
            slider.value = progress;
        }

        // The description goes through LocaleTextUI with the achievement's context, not straight
        // into the Text.
        desc.GetComponent<LocaleTextUI>().SetLocaleText(achievement.def.GetDescLocaleId(), achievement.GetDescLocaleContext());
    }

    public void OnClaimPressed()
    {
        if (!achievement.CanClaim())
        {
            return;
        }

        // The particle targets are moved under the row's grandparent, keeping their world
        // position, before Claim. This keeps them out from under the row, which
        // OnClaimPressAnimComplete deactivates.
        var particleEffect = GetComponent<PlayParticleEffect>();
        foreach(var target in particleEffect.targets)
        {
            target.transform.SetParent(transform.parent.parent, true);
        }

        achievement.Claim();
    }

    public void OnClaimPressAnimComplete()
    {
        gameObject.SetActive(false);
        animator.enabled = false;
        Observers.system.Dispatch<SystemObserver.AchievementClaimAnimComplete>(new SystemObserver.AchievementClaimAnimComplete()
        {
            achievement = achievement
        });
    }
}
