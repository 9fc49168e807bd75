/*
 * Unlocks a card through rewarded ads. Init binds the card and its save record, and Refresh writes
 * the watched count and the cost into both the enabled and disabled labels. OnPressed first tries
 * a direct unlock, then shows an ad whose callback counts one view, tries the unlock again and
 * refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using ups = UPS.AnalyticsWrapper;

[RequireComponent(typeof(DisableButtonOnNoAdContent))]
public class CardAdButtonUI : MonoBehaviour
{

    [SerializeField]
    public Text enabledWatchText;
    [SerializeField]
    public Text enabledCountText;

    [SerializeField]
    public Text disabledWatchText;
    [SerializeField]
    public Text disabledCountText;

    public string adScope
    {
        get
        {
            return Constants.Analytics.kGenericRewardedAd;
        }
    }

    private CardDef def;
    private CardUnlockables.RootSave.CardSave cardSave;
    private DisableButtonOnNoAdContent disableContentButton;
	/// <summary>
	/// Set in OnDestroy so an ad callback that arrives after the button is gone does nothing.
	/// </summary>
	private bool destroyed;

    public void Init(CardDef def)
    {
        this.def = def;
        cardSave = Unlockables.cards.saves[def];

        disableContentButton = this.GetComponent<DisableButtonOnNoAdContent>();
    }

    void OnEnable()
    {
        // Before Init there is no card to show.
        if (def == null)
            return;

        Refresh();
    }

    void OnDisable()
    {
        Observers.RemoveAll(this);
    }

	void OnDestroy()
	{
		destroyed = true;
	}

    public void Refresh()
    {
        // Inactive buttons skip the work, and OnEnable refreshes them once they are active.
        if (!gameObject.activeInHierarchy)
            return;

        if (def == null)
            return;

        // For example, 2 ads watched against a cost of 5 are passed as {2, 5} to the localized
        // format.
        enabledCountText.text = LocManager.Instance.Get(LocManager.Categories.Overworld, "card_ad_button_count", new object[]
        {
            cardSave.numAdsWatched.value,
            def.adWatchCost
        });

        disabledCountText.text = enabledCountText.text;
        enabledWatchText.text = LocManager.Instance.Get(LocManager.Categories.Overworld, "card_ad_button_watch");
        disabledWatchText.text = enabledWatchText.text;
    }

    public void OnPressed()
    {
        // try to unlock without showing an ad
        if (Unlockables.cards.TryUnlock(def))
        {
            return;
        }

        // if the button isn't disabled, show the ad
        if (!this.disableContentButton.IsDisabled())
        {
            Analytics.ShowRewardedAd(
            Constants.Analytics.kGenericRewardedAd, 
            Constants.RewardedAdArea.kStickerBookAdButton, 
            null, 
            1, 
            true, 
            null, 
            delegate(string scope, UpsightReward reward, bool timedOut)
            {
				if (destroyed)
					return;

                // Each callback call counts one watched ad and retries the unlock with the new
                // count.
                cardSave.numAdsWatched.value++;
                Unlockables.cards.TryUnlock(def);

                Refresh();
            });
        }

    }
}
