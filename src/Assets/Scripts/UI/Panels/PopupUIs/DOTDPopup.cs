/*
 * Drives the booth screen for the DumbestOfTheDumb round type: best score, character unlocks, and
 * a confirm popup that charges tokens before the round starts. OnEnable runs Show and starts
 * polling the ad and shop buttons every 0.2 s. Show caches the popup animator and raycaster that
 * EnablePopups needs, then closes the popup. In kids mode, some objects are hidden and Play starts
 * the round after a short delay without the token popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Panel))]
public class DOTDPopup : MonoBehaviour
{
    [Header("Content")]
    [SerializeField] GameObject charactersParent;
    [SerializeField] Text bestScoreText;
    [SerializeField] Text unlockScoreText;
    [SerializeField] private GameObject bottomNav;
    [SerializeField] private Animator boothCharAnimator;
    [SerializeField] GameObject[] disableInKidsMode;
    [Header("Popup")]
    [SerializeField] Transform popupParent;
    [SerializeField] private GameObject popupWatchAdButtonParent;
    [SerializeField] private GameObject popupBuyTokenButtonParent;
    [SerializeField] private Button popupGotoShopButton;
    /// <summary>
    /// Stops Show from running twice while enabled; OnDisable clears it.
    /// </summary>
    private bool active = false;
    private DebugLogging logger = new DebugLogging(DebugLogging.DebugTypes.None);
    private Animator popupParentAnimator;
    private GraphicRaycaster popupParentRaycaster;

    void Start()
    {
    }

    void OnEnable()
    {
        Show();

        // Unity stops a behaviour's coroutines when its object is deactivated, so each enable
        // starts a fresh polling loop.
        StartCoroutine(QueryUpdateButtons());
    }

    void OnDisable()
    {
        active = false;
    }

    public void Show()
    {
        if (active)
            return;

        active = true;

        // Hide kids-mode-restricted objects while in kids mode.
        bool kidsMode = SaveState.GetBool("isKidsMode");
        for (int i = 0; i < disableInKidsMode.Length; i++) {
            disableInKidsMode[i].SetActive(!kidsMode);
        }

        if (!kidsMode) {
            PanelManager.Instance.EnableScreen(PanelID.Inventory);
            MapController.Instance.uiCurrency.TryShowPlusButton(false);
        }

        PanelManager.Instance.EnableOnlyScreen(PanelID.DOTDPopup);

        // These must be cached before EnablePopups runs, which Show does at its end.
        popupParentAnimator = popupParent.GetComponent<Animator>();
        popupParentRaycaster = popupParent.GetComponent<GraphicRaycaster>();

        if (bestScoreText != null)
        {
            // The best score is stored under the DumbestOfTheDumb round with no minigame type, and
            // reads as 0 until one is saved.
            string key = SaveState.ToStationKey(BELMEZA.Minigame.RoundType.DumbestOfTheDumb,
                    BELMEZA.Minigame.MinigameType.None, "highscore");
            int score = SaveState.GetInt(key, 0);
            bestScoreText.text = score.ToString();
        }

        CharacterUnlockUI[] charUIs = charactersParent.GetComponentsInChildren<CharacterUnlockUI>();

        foreach(var charUI in charUIs)
        {
            charUI.Init();
        }

        if (Unlockables.character.IsAllUnlocked())
        {
            unlockScoreText.text = LocManager.Instance.Get("dotd_all_characters_unlocked");
        }
        else
        {
            CharacterDef nextUnlock = Unlockables.character.GetNextScoreLocked();
            // Shows the unlock score and character type of the next character still locked by
            // score.
            unlockScoreText.text = LocManager.Instance.Get("dotd_popup_required_score", nextUnlock.GetUnlockScore(), nextUnlock.type.ToString());
        }

        EnablePopups(false);
    }

    /// <summary>
    /// Looks up children by the names "ConfirmPlay", "InsufficientTokens" and "Txt Message". On
    /// open, it shows the confirm panel when the tokens held reach the configured entry cost, and
    /// the shortage panel otherwise. For example, 1 token against a cost of 1 confirms. On close,
    /// it hides both panels, brings back the bottom nav and turns off the raycaster so the hidden
    /// popup stops catching clicks.
    /// </summary>
    void EnablePopups(bool enabled)
    {
        int numTokens = Inventory.Currencies.Get(
            Inventory.CurrencyTypes.Tokens);
        Transform confirmPlay = popupParent.Find("ConfirmPlay");
        Transform insufficientTokens = popupParent.Find("InsufficientTokens");

        if (enabled)
        {
            bottomNav.SetActive(false);
            popupParentRaycaster.enabled = true;

            boothCharAnimator.SetBool("Talking", true);
            popupParentAnimator.Play("On");
            int entryCost = Analytics.config.GetInt("DOTD_entry_cost");
            if (numTokens >= entryCost) {
                confirmPlay.gameObject.SetActive(true);
                insufficientTokens.gameObject.SetActive(false);
                Text txtMessage = confirmPlay.Find("Txt Message").GetComponent<Text>();
                txtMessage.text = string.Format("Entry costs {0} token.\n\n" +
                                                "\t\t\t\t\tWould you like to play?", entryCost);
            } else {
                confirmPlay.gameObject.SetActive(false);
                insufficientTokens.gameObject.SetActive(true);
            }
        }
        else
        {
            bottomNav.SetActive(true);
            popupParentRaycaster.enabled = false;

            boothCharAnimator.SetBool("Talking", false);
            popupParentAnimator.Play("Off");
            confirmPlay.gameObject.SetActive(false);
            insufficientTokens.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Kids-mode entry: logs the same event as EnterDOTD and starts the round after the delay,
    /// without spending tokens.
    /// </summary>
    IEnumerator StartDOTDAfterDelay(float _duration)
    {
        yield return new WaitForSeconds(_duration);
        Analytics.LogEvent(Constants.Analytics.kEvEnterDOTD, null);
        OverworldLogic.StartMinigame(BELMEZA.Minigame.RoundType.DumbestOfTheDumb,
                BELMEZA.Minigame.MinigameType.None, true);
    }

    /// <summary>
    /// Spends the configured entry cost, counts the used token and saves the inventory before the
    /// round starts.
    /// </summary>
    public void EnterDOTD()
    {
        // Spend tokens and start the game.
        Inventory.Currencies.Subtract(Inventory.CurrencyTypes.Tokens, Analytics.config.GetInt("DOTD_entry_cost"));
        SaveState.IncrementInt("numUsedTokens");
        Inventory.Save();
        Analytics.LogEvent(Constants.Analytics.kEvEnterDOTD, null);
        OverworldLogic.StartMinigame(BELMEZA.Minigame.RoundType.DumbestOfTheDumb,
                BELMEZA.Minigame.MinigameType.None, true);
    }

    public void WatchAdForTokenPressed()
    {
        Analytics.ShowRewardedAd(Constants.Analytics.kAdForToken,
            Constants.RewardedAdArea.kFreeTokenDOTD,
            Constants.Analytics.kRewardToken, 1, true, null,
            (_scope, _reward, _timedOut) => {
                // Runs from the ad's completion callback and closes the popup.
                EnablePopups(false);
            });
    }

    public void CancelPopup()
    {
        EnablePopups(false);
    }

    public void BuyPressed()
    {
        PanelManager.Instance.SwitchToScreen(PanelID.DOTDPopup, PanelID.Shop);
    }

    public void PlayPressed()
    {
        bool kidsMode = SaveState.GetBool("isKidsMode");

        if (kidsMode) {
            // The 0.25 s delay is passed to StartDOTDAfterDelay before the round starts.
            StartCoroutine(StartDOTDAfterDelay(0.25f));
        } else {
            EnablePopups(true);
        }
    }

    public void BackPressed()
    {
    }

    IEnumerator QueryUpdateButtons()
    {
        while (true) {
            UpdateButtons();
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// The watch-ad button needs a rewarded token ad to be ready. The buy and shop buttons follow
    /// the IAP manager's ready state.
    /// </summary>
    void UpdateButtons()
    {
        if (gameObject.activeSelf) {
            bool canWatchRewardedAd = Analytics.CanWatchRewardedAd() &&
            Analytics.IsAdReady(Constants.Analytics.kAdForToken);

            popupWatchAdButtonParent.SetActive(canWatchRewardedAd);
            popupBuyTokenButtonParent.SetActive(IAPManager.Instance.ready);
            popupGotoShopButton.gameObject.SetActive(IAPManager.Instance.ready);
        }
    }
}
