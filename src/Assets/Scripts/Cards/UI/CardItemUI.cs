/*
 * Shows one collectable card in the book, with its frame, graphic, title, new tag and locked cost
 * UI. Populate must run first: it stores the card data, adds a Canvas, a GraphicRaycaster and a
 * ZoomUI at runtime, and hooks the zoom callbacks. Until then Refresh does nothing. OnPress picks
 * the action for a tap. An unlocked card zooms to fill the screen, and tapping again or tapping
 * the dark overlay zooms it back. A locked card goes to the ad button or to a token purchase flow,
 * which ends in Unlock and Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class CardItemUI : MonoBehaviour {

	/// <summary>
	/// Starting sorting order for the item's own canvas, before any SetSortingOrder call.
	/// </summary>
	private const int kZoomItemPadding = 100;

    [SerializeField] public GameObject frame = null;
    [SerializeField] public Transform content = null;
    [SerializeField] public Text title = null;
    [SerializeField] public Image lockedCostImage;
    [SerializeField] public Text lockedCostText;
    [SerializeField] public GameObject newTag = null;
    [SerializeField] public GameObject lockedContainer = null;
    [SerializeField] public GameObject lockedTokensContainer = null;
    [SerializeField] public CardAdButtonUI lockedAdButton = null;

    public CardGraphicUI graphic { get; private set; }
    public CardDef def { get; private set; }
    public bool unlocked { get; private set; }
    public Canvas canvas { get; private set; }
    public int currentSortingOrder { get; private set; }
    /// <summary>
    /// Reads the ZoomUI flag, so it only works after Populate has created the zoom component.
    /// </summary>
    public bool zoomedIn => zoom.zoomingIn; 

	public delegate void OnZoomBeginF(bool zoomIn);
    public OnZoomBeginF onZoomBegin;

    public delegate void OnZoomEndF(bool zoomIn);
    public OnZoomEndF onZoomEnd;

    private bool populated;
    private Animator animator;
    private ZoomUI zoom;
    private AudioObject zoomInSound;
    /// <summary>
    /// Sorting order saved when zooming in, restored when the zoom-out animation ends.
    /// </summary>
    private int prevZoomSortingOrder;


    public void Populate(CardGraphicUI graphic, CardDef def, bool unlocked) {
        // This flag is what lets Refresh, and so OnEnable, run at all.
        populated = true;

        this.graphic = graphic;
        this.def = def;
        this.unlocked = unlocked;

        animator = GetComponent<Animator>();

        canvas = gameObject.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = kZoomItemPadding;
        canvas.sortingLayerName = "UI";

        gameObject.AddComponent<GraphicRaycaster>();

        lockedAdButton.Init(def);

        zoom = gameObject.AddComponent<ZoomUI>();
        zoom.Init(content);
        // On zoom-out start, the card drops 10 below its current order (400 becomes 390) and stops
        // the inspect sound. On zoom-in start, the sound begins.
        zoom.onZoomBegin += (zoomIn) => {
			if (onZoomBegin != null) {
				onZoomBegin(zoomIn);
			}

			if (!zoomIn) {
                if (zoomInSound != null) {
                    zoomInSound.Stop();
                }

                SetSortingOrder(currentSortingOrder - 10);
            }
            else {
                zoomInSound = AudioController.Play("UI_StickerInspect");
            }
        };
        zoom.onZoomEnd += (zoomIn) => {
			if (onZoomEnd != null) {
				onZoomEnd(zoomIn);
			}

			// After zooming out, the order saved in ZoomIn comes back, for example the 120 that
			// CardsBookUI sets.
			if (!zoomIn) {
                SetSortingOrder(prevZoomSortingOrder);
            }
        };

        Refresh();
    }

    void OnEnable() {
        Refresh();
    }

    public void Refresh() {
        // OnEnable can fire before Populate, when graphic and def are still null, so Refresh must
        // stop here.
        if(!populated) {
            return;
        }
        populated = true;

        frame.SetActive(true);
        // The frame goes to sibling index 0 and the graphic to index 1, so the frame draws behind
        // the character graphic.
        frame.transform.SetSiblingIndex(0);
        graphic.characterContainer.SetActive(unlocked);
        graphic.transform.SetSiblingIndex(1);

        // Title colour and text depend on the unlocked state: orange with the localized character
        // name, or grey with "???".
        if(title != null) {
            EnableTitle(true);
            if(unlocked) {
                title.text = LocManager.Instance.Get(LocManager.Categories.Overworld, def.character.ToString());
            }
            else {
                title.text = "???";
            }

            if(unlocked) {
                title.color = new Color(0.85f, 0.5f, 0.18f, 1f);
            }
            else {
                title.color = new Color(0.32f, 0.32f, 0.32f, 1f);
            }
        }

        // TryShowNewTag runs before RefreshLockedUI, but it ignores locked cards, so the order
        // does not matter for them.
        TryShowNewTag();
        RefreshLockedUI();
    }

    private void RefreshLockedUI() {
        if(unlocked) {
            lockedContainer.SetActive(false);
            graphic.lockedCharacterContainer.SetActive(false);
        }
        else {
            lockedContainer.SetActive(true);

            //Locked characters always start with cost for tokens
            lockedAdButton.gameObject.SetActive(false);
           
            //Character in locked state containter
            graphic.lockedCharacterContainer.SetActive(true);
            // The locked character art is moved under lockedContainer at index 0, so it draws
            // beneath the cost widgets in that container.
            graphic.lockedCharacterContainer.transform.parent = lockedContainer.transform;
            graphic.lockedCharacterContainer.transform.SetSiblingIndex(0);

            lockedCostText.text = def.tokenCost.ToString();
            // The ad button shows only for cards that have an ad cost. The token cost text shows
            // either way.
            if(def.adWatchCost > 0) {
                lockedAdButton.gameObject.SetActive(true);
            } else {
				lockedAdButton.gameObject.SetActive(false);
            }        
        }
    }

	public void Destroy() {
		// Clears every overlay on the DarkenatorUI stack, not just this card's zoom overlay.
		DarkenatorUI.Instance.Clear();

		Object.Destroy(gameObject);
    }

    public void DestroyTitle() {
        // One argument does not fit the parameterless Destroy above, so Object.Destroy is called
        // and removes only the Text component, not its GameObject. Nulling the field makes
        // EnableTitle and Refresh skip it.
        Destroy(title);
        title = null;
    }

    public void DestroyNewTag() {
        Destroy(newTag);
        newTag = null;
    }

    public void EnableTitle(bool enabled) {
        if(title == null) {
            return;
        }
        title.gameObject.SetActive(enabled);
    }

    public void EnableNewTag(bool enabled) {
        if(newTag == null) {
            return;
        }

        newTag.SetActive(enabled);
        // The animator switches between its "New" and "Idle" states to match the tag.
        animator.Play(enabled ? "New" : "Idle");
    }

    public bool TryShowNewTag() {
        if(newTag == null) {
            return false;
        }
        // Locked cards never show the new tag, even if not yet seen.
        if(!unlocked) {
            return false;
        }

        // The saved hasSeen flag is keyed by the card definition. ZoomIn sets it to true.
        var save = Unlockables.cards.saves[def];
        if(!save.hasSeen.value) {
            EnableNewTag(true);
            return true;
        }
        return false;
    }

    public void SetSortingOrder(int newOrder) {
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "UI";
        canvas.sortingOrder = newOrder;
        currentSortingOrder = newOrder;

        // The mesh renderer sits one above the canvas (120 gives 121), so the 3D character draws
        // over the card's own UI.
        graphic.meshRenderer.sortingOrder = newOrder + 1;
    }

    // Unlock
    public void Unlock() {
        // An already unlocked card returns at once, so TryUnlock is not called again.
        if(unlocked) {
            return;
        }

        Unlockables.cards.TryUnlock(def);
        unlocked = true;

        Refresh();
    }

    // Zoom
    public void ZoomIn() {
        // Any zoom still running ends first, so the new targets start from a settled position.
        zoom.EndActiveZoom();

        // The target is the screen centre, with a scale that makes the background rect fill the
        // screen.
        zoom.targetPosition = zoom.ScreenPositionToUI(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), canvas);
        zoom.targetScale = zoom.GetFullScreenScaleUI(graphic.background.GetComponent<RectTransform>(), canvas);
        zoom.ZoomIn(true);
        // A tap on the dark overlay behind the zoomed card goes to OnPress, which zooms back out.
        zoom.darkenator.onPressed += OnPress;

        // Clear new tag.
        if(newTag != null && newTag.activeSelf) {
            var save = Unlockables.cards.saves[def];
            save.hasSeen.value = true;
        }

        prevZoomSortingOrder = currentSortingOrder;
        // Order 400 puts the zoomed card above the book's cards at 120 but below the info popup
        // overlay at 500.
        SetSortingOrder(400);
        EnableTitle(false);
        EnableNewTag(false);
    }

    public void ZoomOut() {
        zoom.EndActiveZoom();

        // ZoomOut goes back to the position and scale that ZoomUI stored from the last zoom in.
        zoom.targetPosition = zoom.prevZoomPos;
        zoom.targetScale = zoom.prevZoomScale;
        zoom.ZoomOut();

        // Refresh turns the title back on, which ZoomIn hid.
        Refresh();
    }

    // Misc
    public void OnPress() {
        // Zoom.
        if(zoom.zoomingIn) {
            // The checks run in this order: zoomed cards shrink, unlocked ones zoom, ad-cost ones
            // forward to the ad button, and the rest open the token purchase.
            ZoomOut();
        }
        else if(unlocked) {
            ZoomIn();
        }
        else if(def.adWatchCost > 0) {
            lockedAdButton.OnPressed();
        }
        else {
            ShowBuyPopup();
        }
    }

	private void ShowBuyPopup() {
       int tokens = Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens);
		// For example, a cost of 5 with 3 tokens goes to the invalid-tokens popup instead.
		if(tokens < def.tokenCost) {
            ShowInvalidTokensPopup();
			return;
		}


        string desc = LocManager.Instance.Get(LocManager.Categories.Overworld, "buy_card_popup_msg", def.tokenCost);

       
        PopupMessageBase.PopupInfo info = new PopupMessageBase.PopupInfo(string.Empty, null, desc, string.Empty, PopupWindowContainer.PopupIDs.PurchaseSticker, () =>
        {
            // The confirm callback of the purchase popup unlocks the card.
            Unlock();

        }, null);
        MapController.Instance.popupController.PopupOrQueue(info);
	}

	private void ShowInvalidTokensPopup() {
		int tokens = Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens);
        // The message gets the shortfall, for example 5 - 3 = 2 tokens.
        string desc = LocManager.Instance.Get(LocManager.Categories.Overworld, "invalid_card_tokens_popup_msg", def.tokenCost - tokens);
            

        PopupMessageBase.PopupInfo info = new PopupMessageBase.PopupInfo(string.Empty, null, desc, string.Empty, PopupWindowContainer.PopupIDs.InvalidTokens, () =>
        {
            // WATCH AD
            Analytics.ShowRewardedAd(Constants.Analytics.kAdForToken, Constants.RewardedAdArea.kFreeTokenOverworld, Constants.Analytics.kRewardToken, 1, true, null, (scope, reward, timedOut) => {
                // After the ad callback, the buy popup is tried again, and it checks the token
                // balance once more. If the balance is still short, the invalid-tokens popup
                // appears again.
                ShowBuyPopup();
            });

        }, null);
        MapController.Instance.popupController.PopupOrQueue(info);
	}
}
