/*
 * Runs the shop screen. While enabled it tracks the shop area, listens for completed purchases,
 * hides the currency plus button and spawns a background; OnDisable undoes each of these. Refresh
 * redraws the shield progress row. It also shows either the buy button or a PurchasedText sibling
 * for the remove-ads and kids-mode items, based on saved flags. It runs on enable, after each
 * purchase and after bonus tokens are collected.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using BELMEZA.Minigame;

public class GameShopScreen : GameStateObject
{
	[SerializeField] private Button restorePurchasesButton;
	[SerializeField] private Button collectTokensButton;
	[SerializeField] private Transform victoriesParent;

	[SerializeField] private Button removeAdsButton;
	[SerializeField] private Button kidsModeButton;
	[SerializeField] private Button pileOTokensButton;
	[SerializeField] private Button mountainOTokensButton;

	private GameObject background;
	/// <summary>
	/// Static, so the IAP menu billboard shows at most once per run; it is set only when the
	/// billboard's callback fires.
	/// </summary>
	public static bool hasSeenIapMenuBillboard = false;

	private void OnEnable()
	{
		Analytics.areaTracker.Enter("shop");

		restorePurchasesButton.gameObject.SetActive(false);
		MapController.Instance.uiCurrency.PlusButton.SetActive(false);

		IAPManager.Instance.onPurchaseComplete += OnPurchaseComplete;

		SaveState.Save("store_accessed", true);
		SaveState.Flush();

		Refresh();

		Analytics.PrepareBillboardContent(Constants.Analytics.kIapMenu);
		if(hasSeenIapMenuBillboard == false)
		{
			Analytics.ShowBillboard(Constants.Analytics.kIapMenu, null,
				(s, timedOut) => { hasSeenIapMenuBillboard = true; }, false, true);
		}

		background = OverworldLogic.SpawnUIBackground(this.transform);
	}

	private void OnDisable()
	{
		Analytics.areaTracker.Exit("shop");
		IAPManager.Instance.onPurchaseComplete -= OnPurchaseComplete;
		// The plus button returns only when the IAP manager reports ready.
		MapController.Instance.uiCurrency.PlusButton.SetActive(IAPManager.Instance.ready);
		Destroy(background);
		Analytics.DestroyBillboard(Constants.Analytics.kIapMenu);
	}

	public void OnRestorePurchasesPressed()
	{
		restorePurchasesButton.gameObject.SetActive(false);
	}

	private void OnPurchaseComplete(Product product)
	{
		Refresh();
	}

	private void Refresh()
	{
		RefreshBonusTokenItem();
		SetButtonPriceText(removeAdsButton);
		SetButtonPriceText(kidsModeButton);
		SetButtonPriceText(pileOTokensButton);
		SetButtonPriceText(mountainOTokensButton);

		bool hasAdFreeMode = SaveState.GetBool("hasAdFreeMode");
		removeAdsButton.gameObject.SetActive(!hasAdFreeMode);
		// Expects a child named PurchasedText under each purchase button's parent, shown in place
		// of the button once the item is owned.
		removeAdsButton.transform.parent.Find("PurchasedText").gameObject.SetActive(hasAdFreeMode);

		bool isKidsMode = SaveState.GetBool("isKidsMode");
		kidsModeButton.gameObject.SetActive(!isKidsMode);
		kidsModeButton.transform.parent.Find("PurchasedText").gameObject.SetActive(isKidsMode);
	}

	private void RefreshBonusTokenItem()
	{
		int shieldCount = StationUnlockables.GetTotalShieldCount();
		// Capped at the token threshold, so extra shields add no slots; with a threshold of 3 and
		// 5 shields, shieldCount becomes 3 and the collect button shows.
		shieldCount = Mathf.Min(shieldCount, OverworldStation.StationShieldsToEarnToken);

		victoriesParent.gameObject.SetActive(true);
		collectTokensButton.gameObject.SetActive(shieldCount == OverworldStation.StationShieldsToEarnToken);

		for(int i = 0; i < victoriesParent.childCount; i++)
		{
			Transform victory = victoriesParent.GetChild(i);

			// Child i shows its filled image when i is below the count, so a count of 2 fills the
			// first two slots.
			bool isVictoryFull = i < shieldCount;

			victory.GetComponent<Image>().enabled = !isVictoryFull;
			victory.Find("Filled").GetComponent<Image>().enabled = isVictoryFull;
		}
	}
	
	private void SetButtonPriceText(Button button)
	{
		// Each check logs an error naming the button or product id and returns.
		IAPButton iapButton = button.GetComponent<IAPButton>();
		
		if(iapButton == null)
		{
			Debug.LogError(button.name + " does not contain an IAPButton");
			return;
		}

		Product product = IAPManager.Instance.GetProduct(iapButton.productId);
		
		if(product == null)
		{
			Debug.LogError("Failed to find product from id " + iapButton.productId);
			return;
		}

		Text text = button.GetComponentInChildren<Text>(true);
		
		if(text == null)
		{
			Debug.LogError("Failed to set price text, text was not found in " + button.name);
			return;
		}
	}

	public void CollectBonusTokenPressed()
	{
		Inventory.Currencies.Add(Inventory.CurrencyTypes.Tokens, 3);
		Inventory.Save();
		// Shields reset after the tokens are saved, then Refresh redraws the row and collect
		// button from the new count.
		OverworldStation.ResetAllShields();
		Refresh();
	}
}
