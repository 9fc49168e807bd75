using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OverworldTests
{
	// Play, then close the release notes that the first visit shows; the train has made its first move to the DOTD station.
	[Fact]
	public void TappingAStationTakesTheTrainThereByTheAStarRouteAndOpensItsPopup()
	{
		GameRun run = new GameRun().ToOverworld().Do("tap -6 2", "wait 3");

		OverworldTrain train = OverworldLogic.Instance.Train;
		Node winter = OverworldLogic.Instance.NodeMap.GetClosestNode(new Vector3(-6, 2, 0));
		Node dotd = OverworldLogic.Instance.NodeMap.GetClosestNode(new Vector3(0, -4, 0));
		List<Node> route = new List<Node>();
		Assert.True(NodeMap.SearchAStar(dotd, winter, ref route));
		Assert.Equal(new[] { "DumbestOfTheDumb", "Junction1", "Winter" }, route.Select(n => n.name));
		Assert.Equal(route, train.GetComponentInChildren<NodeSplinePath>().NodeList.Select(p => p.Node));
		Assert.Equal(winter, train.Target);
		Assert.True(Vector3.Distance(winter.transform.position, train.Leader.transform.position) < 0.01f);
		Assert.True(MapController.Instance.minigamePopup.gameObject.activeSelf);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void StationPlayStartsARoundOfItsTypeThroughThePledgeThenTheLoadingScene()
	{
		GameRun run = new GameRun().ToOverworld().Do("tap -6 2", "wait 3", "click Btn_StationPlay", "wait 0.5");
		Assert.Equal(RoundType.Normal, MinigameManager.Instance.roundParams.roundType);
		Assert.Equal(MinigameType.Winter, MinigameManager.Instance.roundParams.minigameType);
		Assert.Equal(GameState.InMinigame, GameStateManager.Instance.GameState);
		Assert.Equal("Pledge", SceneManager.GetActiveScene().name);
		run.Do("click Btn_Pledge", "wait 1");
		Assert.True(GameStateManager.Instance.pledgedToday);
		Assert.Equal("Game", SceneManager.GetActiveScene().name);

		// Curling won by sweeping, Skating lost, Yeti won by flicking the bugs off: Winter's first star, on the map after quitting
		while (GameRun.Game.Score < 300)
		{
			run.WaitForPlay();
			bool yeti = MinigameManager.Instance.currentMinigameDef.id.EndsWith("Yeti");
			run.WhileInPlay(12, yeti ? new[] { "drag -4 0 -4 3 0.2", "drag 0 0 0 3 0.2", "drag 4 0 4 3 0.2" } : new[] { "drag -8 0 8 0 0.4", "drag 8 0 -8 0 0.4" });
			run.WaitForInterstitial();
		}
		run.WaitForPlay();
		run.Do("click Btn_Pause", "click Btn_Quit");
		run.WaitFor(() => SceneManager.GetActiveScene().name == "Overworld" && OverworldLogic.Instance);
		AssertWinterShowsOneStar();

		// pledged today: the next start of a round goes through the loading scene
		run.Restart().Do("wait 0.5", "click Btn_Play", "wait 2");
		AssertWinterShowsOneStar();
		run.Do("tap -6 2", "wait 3", "click Btn_StationPlay", "wait 0.1");
		Assert.Equal(GameState.InMinigame, GameStateManager.Instance.GameState);
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		run.Do("wait 1");
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Empty(run.Errors());
	}

	static void AssertWinterShowsOneStar()
	{
		Transform stars = OverworldLogic.Instance.MapRoot.transform.Find("Winter/Stars");
		Assert.Equal(new[] { true, false, false }, new[] { 1, 2, 3 }.Select(i => stars.Find("Star_Unlocked (" + i + ")").gameObject.activeInHierarchy));
	}

	[Fact]
	public void APinchZoomsTheMapInAndOutAndADragPansItAsFarAsTheFinger()
	{
		GameRun run = new GameRun().ToOverworld();
		Camera cam = Camera.main;
		Vector3 extreme = new Vector3(6, 2, 0);
		float x = cam.WorldToScreenPoint(extreme).x;
		Pinch(run, 100, 300);
		Assert.True(cam.WorldToScreenPoint(extreme).x > x + 500);   // zoomed in: Extreme off to the right
		Pinch(run, 300, 100);
		Assert.Equal(x, cam.WorldToScreenPoint(extreme).x, 1f);

		float start = cam.transform.position.x;
		run.Do("drag -1 -1 1 -1 0.5");   // the map follows the finger 2 units right (less the first frame's move)
		Assert.InRange(cam.transform.position.x - start, -2.01f, -1.9f);
		Assert.Empty(run.Errors());
	}

	static void Pinch(GameRun run, float fromHalfSpan, float toHalfSpan)
	{
		for (int i = 0; i <= 30; i++)
		{
			float half = Mathf.Lerp(fromHalfSpan, toHalfSpan, i / 30f);
			EngineHost.SetTouches(new Vector2(Screen.width / 2 - half, Screen.height / 2), new Vector2(Screen.width / 2 + half, Screen.height / 2));
			run.Do("wait 0.0167");
		}
		EngineHost.SetTouches();
		run.Do("wait 0.5");
	}

	[Fact]
	public void MutingInTheSettingsSurvivesARestart()
	{
		GameRun run = new GameRun().ToOverworld().Do("click Btn_Settings", "click BtnMuteSound");
		Assert.Equal(0f, AudioController.GlobalVolume);
		run.Do("click Btn_SettingsClose");
		Assert.False(PanelManager.Instance.IsScreenEnabled(PanelID.Settings));
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.MapHUD));

		run.Restart();
		Assert.True(GameStateManager.GetAudioMuted());
		Assert.Equal(0f, AudioController.GlobalVolume);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ConfirmingTheQuitPopupOnEscapeQuits()
	{
		GameRun run = new GameRun().ToOverworld().Do("key Escape");
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.Popups));
		Assert.False(EngineHost.QuitRequested);
		run.Do("click Btn_PopupConfirm");
		Assert.True(EngineHost.QuitRequested);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void APopupWithoutAConfirmTextOfItsOwnShowsItsWindowsConfirmLabel()
	{
		GameRun run = new GameRun().ToOverworld().Do("key Escape", "click Btn_PopupCancel");   // the quit popup's "OK"
		Text confirm = GameObject.Find("MapUI").transform.Find("Popups/YesNo/confirmLabel").GetComponent<Text>();
		Assert.Equal("OK", confirm.text);
		run.Do("click Btn_Cards", "click Card_Base(Clone)");   // "Buy this card for 2 tokens?" in the same window
		Assert.Equal("", confirm.text);
		run.Do("click Btn_PopupConfirm");
		Assert.True(Unlockables.cards.IsUnlocked("card_numpty"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ArrivingAtTheDOTDStationShowsItsPopupAlone_BackShowsTheMapHUDAgain()
	{
		GameRun run = new GameRun().ToOverworld().Do("tap 0 -4", "wait 0.5");
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.DOTDPopup));
		Assert.False(PanelManager.Instance.IsScreenEnabled(PanelID.MapHUD));
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.Inventory));
		Assert.Null(GameObject.Find("Btn_Plus"));
		run.Do("click Btn_DOTDBack", "click Btn_Settings");
		Assert.False(PanelManager.Instance.IsScreenEnabled(PanelID.DOTDPopup));
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.Settings));
		Assert.NotNull(GameObject.Find("Btn_Plus"));
		run.Do("click Btn_SettingsClose", "tap 0 -4", "wait 0.5");
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.DOTDPopup));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void WithNoTokenTheDOTDPopupGoesToTheShop_OrItsWatchedAdGivesOneToEnterWith()
	{
		GameRun run = new GameRun().ToOverworld();
		Inventory.Currencies.Set(Inventory.CurrencyTypes.Tokens, 0);
		run.Do("tap 0 -4", "wait 0.5", "click Btn_DOTDPlay", "click Btn_DOTDGotoShop");
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.Shop));
		Assert.False(PanelManager.Instance.IsScreenEnabled(PanelID.DOTDPopup));
		run.Do("click Btn_Back", "click Btn_DOTDPlay", "click Btn_DOTDWatchAd", "wait 0.5");
		Assert.Equal(1, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		run.Do("click Btn_DOTDPlay", "click Btn_DOTDEnter", "click Btn_Pledge");
		Assert.Equal(RoundType.DumbestOfTheDumb, MinigameManager.Instance.roundType);
		Assert.Equal(GameState.InMinigame, GameStateManager.Instance.GameState);
		Assert.Equal(0, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void EnteringDOTDSpendsTheConfiguredEntryCost()
	{
		GameRun run = new GameRun().ToOverworld();
		var config = (Dictionary<string, object>)typeof(UPS.Config).GetField("keyValues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Analytics.config);
		config["DOTD_entry_cost"] = 2;   // as the remote config may set it
		try
		{
			run.Do("tap 0 -4", "wait 0.5", "click Btn_DOTDPlay", "click Btn_DOTDEnter");
		}
		finally
		{
			config.Remove("DOTD_entry_cost");
		}
		Assert.Equal(RoundType.DumbestOfTheDumb, MinigameManager.Instance.roundType);
		Assert.Equal(1, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void WithAllSixShieldsTheShopOnTheIntroOrOverTheMapCollectsTheirThreeTokensAndKeepsThem()
	{
		GameRun run = new GameRun();
		// six shields earned earlier, their reward popup left unanswered (2: seen)
		System.Action sixShields = () => {
			foreach (StationType s in new[] { StationType.Extreme, StationType.Medieval, StationType.Outdoors, StationType.Rio, StationType.Track, StationType.Winter })
				SaveState.Save(SaveState.ToStationKey(s, SaveState.kShieldState), 2);
		};
		sixShields();
		run.Do("wait 0.5", "click Btn_Shop", "wait 0.5", "click Btn_CollectTokens");
		Assert.Equal(6, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Equal(0, StationUnlockables.GetTotalShieldCount());
		Assert.Null(GameObject.Find("Btn_CollectTokens"));
		Assert.Empty(run.Errors());
		run.Restart();
		sixShields();
		run.ToOverworld().Do("click Btn_Plus", "click Btn_CollectTokens");
		Assert.Equal(9, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Null(GameObject.Find("Btn_CollectTokens"));
		Assert.Empty(run.Errors());
		run.Restart();
		Assert.Equal(9, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
	}

	[Fact]
	public void ThePlusButtonOpensTheShopOverTheMap_ABuyAnswersUnpaid_BackShowsTheMapHUD()
	{
		GameRun run = new GameRun().ToOverworld().Do("click Btn_Plus");
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.Shop));
		Assert.False(PanelManager.Instance.IsScreenEnabled(PanelID.MapHUD));
		run.Do("click Btn_BuyPileOTokens", "wait 0.2");
		Assert.True(run.Logged("iap.purchase_failed {reason: UserCancelled}"));
		Assert.Equal(3, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		run.Do("click Btn_Back");
		Assert.False(PanelManager.Instance.IsScreenEnabled(PanelID.Shop));
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.MapHUD));
		Assert.Empty(run.Errors());
	}
}
