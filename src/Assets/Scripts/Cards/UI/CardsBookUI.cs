/*
 * Runs the card book panel, one card set per page. On enable it starts at the configured start
 * set, builds a CardItemUI for each definition in that set, and rebuilds whenever a reward popup
 * begins or completes. PrevPage and NextPage step through the configured set order, clamped at
 * both ends, and Refresh hides whichever arrow would not move. On disable it removes its signal
 * listeners, the overlays, the spawned background and all card items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Panel))]
public class CardsBookUI : MonoBehaviour {

	private const int kNewTagDuration = 60;

    [SerializeField] private Transform contentContainer = null;
    [SerializeField] private GameObject leftArrow = null;
    [SerializeField] private GameObject rightArrow = null;
	[SerializeField] private GameObject[] setButtons = null;
	[SerializeField] private GameObject infoPopup = null;

	private Animator animator;
	/// <summary>
	/// The set currently shown. OnEnable resets it, so the book always opens on the configured
	/// start set.
	/// </summary>
	private CardSetType setType;
    private GameObject background;

    private List<CardItemUI> cards = new List<CardItemUI>();

	void OnEnable() {
		animator = GetComponent<Animator>();
        Analytics.areaTracker.Enter("collectable_cards");

		// Listen.
		setType = Defs.cards.config.startSetType;
        Refresh();

        // Refresh when reward finally granted
        Observers.game.ListenSignal<GameObserver.RewardPopupBegin>(this, (ev) => {
            // Both reward signals trigger a full rebuild, so newly granted cards show with their
            // current unlocked state.
            Refresh();
        });
        Observers.game.ListenSignal<GameObserver.RewardPopupComplete>(this, (ev) => {
            Refresh();
        });

		MapController.Instance.uiCurrency.TryShowPlusButton(false);
		background = OverworldLogic.SpawnUIBackground(transform);
    }

	void OnDisable() {
        Analytics.areaTracker.Exit("collectable_cards");
		DarkenatorUI.Instance.Clear();

		// This removes both signal listeners registered above with this object as owner.
		Observers.RemoveAll(this);

        MapController.Instance.uiCurrency.TryShowPlusButton(true);
        Destroy(background);

        Helpers.RemoveAllChildren(contentContainer);
        cards.Clear();
    }

    private void Refresh() {
        //arrows
        leftArrow.SetActive(true);
        // GetNextSetType clamps at the ends, so on the first set, stepping back returns the same
        // set and the left arrow hides. For example, with order [A, B, C] on A, index 0 - 1 clamps
        // to 0.
        if(GetNextSetType(-1) == setType) {
            leftArrow.SetActive(false);
        }
        rightArrow.SetActive(true);
        if(GetNextSetType(1) == setType) {
            rightArrow.SetActive(false);
        }

        // set buttons
        for(int i = 0; i < setButtons.Length; ++i) {
            // The button at index i is active only when i equals the integer value of the current
            // set type.
            setButtons[i].SetActive((int)setType == i);
        }

        // cards
        foreach(var card in cards) {
            // CardItemUI.Destroy also clears every darkenator overlay, so any zoomed card's
            // overlay goes with it.
            card.Destroy();
        }
		Helpers.RemoveAllChildren(contentContainer);
        cards.Clear();

        foreach(var def in Defs.cards.defsBySetType[setType]) {
            // Figure out locked state.
            bool unlocked = Unlockables.cards.IsUnlocked(def);

            var item = Unlockables.cards.CreateItemUI(def, unlocked, contentContainer);
            item.transform.localScale = Vector3.one * 0.85f;
            // Order 120 keeps the book's cards below a zoomed card (400) and the info popup
            // overlay (500).
            item.SetSortingOrder(120);

            cards.Add(item);
        }
    }

    private CardSetType GetNextSetType(int offset) {
        var order = Defs.cards.config.setOrder;
        // If the current set is not in the order list, FindIndex gives -1 before the offset. The
        // clamp then keeps the index in range.
        int newIndex = order.FindIndex((type) => {
            return setType == type;
        }) + offset;

        newIndex = Mathf.Clamp(newIndex, 0, order.Count - 1);

        return order[newIndex];
    }

    public void PrevPage() {
        setType = GetNextSetType(-1);
        Refresh();
    }

    public void NextPage() {
        setType = GetNextSetType(1);
        Refresh();
    }

	public void ShowInfoPopup() {
		// The overlay at order 500 sits above zoomed cards. Tapping it closes the popup.
		var darkenator = DarkenatorUI.Instance.Push(500);
		darkenator.onPressed += () => HideInfoPopup();
		infoPopup.SetActive(true);
		infoPopup.GetComponent<Animator>().Play("On");
	}

	public void HideInfoPopup() {
		// Pop removes the top overlay, which is the info popup's as long as nothing was pushed
		// after it.
		DarkenatorUI.Instance.Pop();
		infoPopup.GetComponent<Animator>().Play("Off");
	}
}
