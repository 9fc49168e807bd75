using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FrontEndTests
{
	static GameRun InShop()
	{
		return new GameRun().Do("wait 0.5", "click Btn_Shop", "wait 0.5");
	}

	static string PriceShown(string button)
	{
		return GameObject.Find(button).GetComponentInChildren<Text>().text;
	}

	[Fact]
	public void ShopButtonOpensTheShopWithStorePrices_BackReturnsToTheIntro()
	{
		GameRun run = InShop();
		Assert.Equal(GameState.Shop, GameStateManager.Instance.GameState);
		Assert.Equal("Shop", SceneManager.GetActiveScene().name);
		Assert.True(Object.FindObjectOfType<GameShopScreen>().isActiveAndEnabled);
		Assert.Equal(IAPManager.Instance.GetProduct(IAPManager.kProductMountainOTokens).metadata.localizedPriceString, PriceShown("Btn_BuyMountainOTokens"));
		Assert.NotEqual("", PriceShown("Btn_BuyMountainOTokens"));
		run.Do("click Btn_Back");
		Assert.Equal(GameState.Intro, GameStateManager.Instance.GameState);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		run.Do("wait 0.5", "click Btn_Play", "wait 2");
		Assert.Equal(GameState.Overworld, GameStateManager.Instance.GameState);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void AnUnpaidPurchaseGrantsNothing()
	{
		GameRun run = InShop().Do("click Btn_BuyPileOTokens", "wait 0.2");
		Assert.True(run.Logged("iap.purchase_failed {reason: UserCancelled}"));
		Assert.Equal(3, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.False(SaveState.GetBool("hasPurchased"));
	}

	[Fact]
	public void APaidTokenBundleGrantsItsTokensOnceAndKeepsThem()
	{
		GameRun run = InShop();
		int[] change = null;
		GameObject.Find("Tokens").GetComponent<HUDInvCurrency>().onChange += (type, newAmount, oldAmount) => change = new[] { newAmount, oldAmount };
		UnityPurchasing.StoreWillPay = true;
		try
		{
			run.Do("click Btn_BuyPileOTokens", "wait 0.2");
		}
		finally
		{
			UnityPurchasing.StoreWillPay = false;
		}
		Assert.Equal(8, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Equal("00008", GameObject.Find("Tokens").GetComponent<Text>().text);
		Assert.Equal(new[] { 8, 3 }, change);
		Assert.True(SaveState.GetBool("hasPurchased"));
		Assert.Empty(run.Errors());
		run.Restart();
		Assert.Equal(8, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
	}

	[Fact]
	public void EscapeOnTheIntroAsksToQuitNoKeepsPlayingYesQuits()
	{
		GameRun run = new GameRun().Do("wait 0.5");
		Assert.NotNull(GameObject.Find("Logo_ENGLISH"));

		run.Do("key Escape", "click Btn_PopupCancel", "wait 0.2");
		Assert.False(run.player.Act("click Btn_PopupConfirm"));
		Assert.False(EngineHost.QuitRequested);
		Assert.Equal(GameState.Intro, GameStateManager.Instance.GameState);

		run.Do("key Escape", "click Btn_PopupConfirm");
		Assert.True(EngineHost.QuitRequested);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ALocalisedStringReachesItsLabel()
	{
		new GameRun().Do("wait 0.5");
		Assert.Equal("Play", Object.FindObjectOfType<UILocTextMeshLabel>().TextMesh.text);
	}
}
