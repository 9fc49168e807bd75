using System.Collections.Generic;
using System.Linq;
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// The meta jobs on the Overworld and the game-over screen: stations and shields, achievements, cards, tokens, camera, ads, leaderboards.
public class MetaTests
{
	[Fact]
	public void TheTrainReachesEveryThemeStationAndItsPopupStartsItsRound()
	{
		var stations = new (string at, StationType type)[] {
			("6 2", StationType.Extreme), ("-6 -2", StationType.Medieval), ("6 -2", StationType.Outdoors), ("-3 -4", StationType.Rio),
			("3 -4", StationType.Track), ("-3 4", StationType.Space), ("3 4", StationType.Water), ("-6 2", StationType.Winter), ("0 2", StationType.School) };
		GameRun run = new GameRun().ToOverworld();
		GameObject popup = MapController.Instance.minigamePopup.gameObject;
		foreach (var s in stations)
		{
			run.Do("tap " + s.at);
			run.WaitFor(() => popup.activeSelf);
			Assert.Equal(s.type, OverworldLogic.Instance.lastStationDestination.StationType);
			if (s.type != StationType.School) run.Do("click Btn_StationClose");
		}
		run.Do("click Btn_StationPlay");
		Assert.Equal(MinigameType.School, MinigameManager.Instance.roundParams.minigameType);
		Assert.Equal(RoundType.Normal, MinigameManager.Instance.roundParams.roundType);
		Assert.DoesNotContain(run.Errors(), e => !e.Contains("minigame"));
	}

	[Fact]
	public void ShieldsOnSixStationsPayThreeTokensShownInTheHUDAndAreReset()
	{
		GameRun run = new GameRun();
		// six station rounds played (MinigameRoundResults.Save marks each station's shield 1: new)
		foreach (StationType s in new[] { StationType.Extreme, StationType.Medieval, StationType.Outdoors, StationType.Rio, StationType.Track, StationType.Winter })
			SaveState.Save(SaveState.ToStationKey(s, SaveState.kShieldState), 1);
		int tokens = Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens);
		run.Do("wait 0.5", "click Btn_Play", "wait 3", "click Btn_PopupConfirm");   // the release notes, then the shields reward
		GameObject glow = OverworldLogic.Instance.MapRoot.transform.Find("Winter/Shield/Glow").gameObject;
		Assert.True(glow.activeSelf);
		Assert.NotNull(GameObject.Find("MapUI/Popups/AllShieldsReward"));
		Assert.Null(GameObject.Find("Btn_PopupCancel"));
		run.Do("click Btn_PopupConfirm");
		Assert.Equal(tokens + 3, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Equal((tokens + 3).ToString("00000"), GameObject.Find("MapUI/Inventory/Tokens").GetComponent<Text>().text);
		Assert.Equal(0, StationUnlockables.GetTotalShieldCount());
		Assert.False(glow.activeSelf);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void BuyingACardInTheCardsBookSpendsItsTokensShowsItAndCompletesTheCardAchievementWithItsBannerThenOpensOverTheDarkenedScreen()
	{
		GameRun run = new GameRun().Dailies("cards_collect_1").ToOverworld().Do("click Btn_Cards");
		Transform content = GameObject.Find("MapUI/CardsBook/Content").transform;
		Assert.Equal(Defs.cards.defsBySetType[CardSetType.Classic].Count, content.childCount);
		CardItemUI numpty = content.GetChild(0).GetComponent<CardItemUI>();
		Assert.Equal("card_numpty", numpty.def.id);
		Assert.Equal("???", numpty.title.text);
		Assert.False(AchievementBannerUI.Instance.gameObject.activeSelf);
		Assert.False(numpty.newTag.activeSelf);

		run.Do("click Card_Base(Clone)", "click Btn_PopupConfirm");   // "Buy this card for 2 tokens?"
		Assert.True(Unlockables.cards.IsUnlocked("card_numpty"));
		Assert.Equal(1, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Equal("00001", GameObject.Find("MapUI/Inventory/Tokens").GetComponent<Text>().text);
		Assert.NotEqual("???", numpty.title.text);
		Assert.True(numpty.newTag.activeSelf);
		Assert.False(content.GetChild(1).GetComponent<CardItemUI>().newTag.activeSelf);
		Assert.True(Unlockables.achievements.GetActive("cards_collect_1").IsComplete());
		Assert.True(AchievementBannerUI.Instance.gameObject.activeSelf);
		run.Do("wait 3");
		Assert.False(AchievementBannerUI.Instance.gameObject.activeSelf);

		Vector3 scale = numpty.content.localScale;
		run.Do("click Card_Base(Clone)", "wait 0.5");   // zooms in over the darkenator, seen: no more NEW
		Canvas dark = GameObject.Find("Darkenator(Clone)").GetComponent<Canvas>();
		Assert.True(numpty.zoomedIn);
		Assert.True(numpty.content.localScale.x > scale.x);
		Assert.True(dark.sortingOrder < numpty.canvas.sortingOrder);
		Assert.False(numpty.newTag.activeSelf);
		run.Do("click Darkenator(Clone)", "wait 0.5");
		Assert.False(numpty.zoomedIn);
		Assert.Equal(scale, numpty.content.localScale);
		Assert.False(dark);
		Assert.False(numpty.newTag.activeSelf);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void TheAchievementsScreenListsTodaysSetAndClaimingACompletedOnePaysItsToken()
	{
		GameRun run = new GameRun().Dailies("cards_collect_1", "event_kids_mode").ToOverworld().Do("click Btn_Cards", "click Card_Base(Clone)", "click Btn_PopupConfirm", "click Btn_CardsClose", "click Btn_Achievements");
		Transform content = GameObject.Find("MapUI/AchievementsScreen/Scroll/Content").transform;
		var items = content.GetComponentsInChildren<AchievementsItemUI>();
		Assert.Equal(2, items.Length);
		Assert.Equal("Completed", content.GetChild(0).GetComponent<AchievementsHeaderUI>().GetComponentInChildren<Text>().text);
		int tokens = Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens);

		run.Do("click Btn_Claim", "wait 1");   // cards_collect_1: no reward row, one token
		Assert.True(Unlockables.achievements.GetActive("cards_collect_1").IsClaimed());
		Assert.Equal(tokens + 1, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Equal((tokens + 1).ToString("00000"), GameObject.Find("MapUI/Inventory/Tokens").GetComponent<Text>().text);
		Assert.Equal("Claimed", content.GetChild(content.childCount - 2).GetComponentInChildren<Text>().text);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void TodaysDrawKeepsToTheGroupAndCategoryLimitsCountingOnlyThoseItKeeps()
	{
		new GameRun().Do("wait 0.1");
		Achievements achievements = Unlockables.achievements;
		string[] pool = { "custom_salmon_taps", "custom_countdown_one", "event_kids_mode", "event_watch_ad", "cards_collect_1", "finish_any_win" };
		// all drawn already this week, so the draw keeps the table's order
		achievements.saves.currentDailySave.achievements.Clear();
		foreach (string id in pool) achievements.saves.currentDailySave.achievements.Add(new AchievementSaves.RootSave.AchievementSave(achievements.saves.root) { id = { value = id } });
		Defs.achievements.dailyDefsList.Clear();
		foreach (string id in pool) Defs.achievements.dailyDefsList.Add(Defs.achievements.Get(id));
		Defs.achievements.groupDefs["custom"] = new AchievementGroupDef(new[] { "custom", "Special", "1" });   // Groups.csv: one custom a day
		Defs.achievements.config.dailyMaxCategoryCount[AchievementCategoryType.Special] = 2;               // Config.csv: two Special a day

		achievements.UpdateDailyList();
		Assert.Equal(new[] { "custom_salmon_taps", "event_kids_mode", "event_watch_ad", "cards_collect_1" }, achievements.dailyActiveList.Select(a => a.def.id));
	}

	[Fact]
	public void TodaysDrawFromAPoolSmallerThanTheDailyCountTakesAllItHasAndSkipsACustomRowWithoutItsClass()
	{
		new GameRun().Do("wait 0.1");
		Achievements achievements = Unlockables.achievements;
		List<AchievementDef> pool = Defs.achievements.dailyDefsList;
		pool.RemoveRange(3, pool.Count - 3);   // three daily rows, num_daily 4
		achievements.UpdateDailyList();
		Assert.Equal(pool.Select(d => d.id).OrderBy(id => id), achievements.dailyActiveList.Select(a => a.def.id).OrderBy(id => id));

		// a Custom.csv row naming a class the game lacks, among four
		pool.Add(new CustomAchievementDef(new[] { "custom_unknown", "1", "true", "custom", "", "", "", "None", "Unknown", "" }));
		achievements.UpdateDailyList();
		Assert.Equal(pool.Take(3).Select(d => d.id).OrderBy(id => id), achievements.dailyActiveList.Select(a => a.def.id).OrderBy(id => id));
	}

	[Fact]
	public void TheCameraFollowsAndZoomsOnTheTrainUntilItArrivesThenZoomsOut()
	{
		GameRun run = new GameRun().ToOverworld();
		PinchZoom zoom = OverworldLogic.Instance.CameraMovement;
		Vector3 start = zoom.transform.position;
		Camera cam = zoom.childCamera;
		float unit = cam.WorldToScreenPoint(Vector3.right).x - cam.WorldToScreenPoint(Vector3.zero).x;
		run.Do("tap 6 2", "wait 2");
		Assert.True(OverworldLogic.Instance.CameraTracking.IsTracking);
		Assert.True(zoom.transform.position.x > start.x + 0.5f);   // the train heads right, to Extreme
		Assert.True(zoom.childCamera.fieldOfView < zoom.maxZoom);
		Assert.True(cam.WorldToScreenPoint(Vector3.right).x - cam.WorldToScreenPoint(Vector3.zero).x > unit * 1.5f);   // the map shows larger
		run.WaitFor(() => MapController.Instance.minigamePopup.gameObject.activeSelf);
		Assert.False(OverworldLogic.Instance.CameraTracking.IsTracking);
		Assert.Equal(zoom.maxZoom, zoom.childCamera.fieldOfView);
		Assert.Empty(run.Errors());
	}

	// A Pole round: one game won by waiting (100 points), then a tap loses each life; the extra life is refused: game over.
	static GameRun ToGameOver(GameRun run)
	{
		run.PlayDebugRound("Winter/MinigameWinterPole");
		run.WaitFor(() => GameStateManager.Instance.GameState == GameState.Interstitial);
		while (GameStateManager.Instance.Lives > 0)
		{
			run.WaitForPlay();
			run.Do("tap 0 0");
			run.WaitFor(() => GameStateManager.Instance.GameState == GameState.Interstitial);
		}
		run.WaitFor(() => GameAccessors.Instance.PopupController.gameObject.activeSelf);
		return run.Do("click Btn_PopupCancel", "wait 3");
	}

	[Fact]
	public void KidsModeBoughtInTheShopHidesTokensAndLetsDOTDBePlayedFree()
	{
		GameRun run = new GameRun().Do("wait 0.5", "click Btn_Shop", "wait 0.5");
		UnityPurchasing.StoreWillPay = true;
		try { run.Do("click Btn_BuyKidsMode", "wait 0.2"); }
		finally { UnityPurchasing.StoreWillPay = false; }
		int tokens = Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens);
		run.Restart().ToOverworld().Do("tap 0 -4", "wait 0.5");
		Assert.True(PanelManager.Instance.IsScreenEnabled(PanelID.DOTDPopup));
		Assert.False(PanelManager.Instance.IsScreenEnabled(PanelID.Inventory));
		Assert.True(Unlockables.cards.IsAllUnlocked());

		run.Do("click Btn_DOTDPlay", "wait 0.5");
		Assert.Equal(RoundType.DumbestOfTheDumb, MinigameManager.Instance.roundParams.roundType);
		Assert.Equal(GameState.InMinigame, GameStateManager.Instance.GameState);
		Assert.Equal(tokens, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.DoesNotContain(run.Errors(), e => !e.Contains("minigame"));
	}

	[Fact]
	public void ACardWithAnAdCostUnlocksAfterItsRewardedAdsAreWatched()
	{
		GameRun run = new GameRun().ToOverworld().Do("click Btn_Cards", "click Btn_CardAd", "wait 0.5");
		CardDef dimwit = Defs.cards.Get("card_dimwit");
		Assert.Equal(1, Unlockables.cards.saves[dimwit].numAdsWatched.value);
		Assert.False(Unlockables.cards.IsUnlocked(dimwit));
		run.Do("click Btn_CardAd", "wait 0.5");
		Assert.True(Unlockables.cards.IsUnlocked(dimwit));
		Assert.Equal(3, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void TheScoreMultiplierAdRestartsTheRoundScoringMore()
	{
		GameRun run = ToGameOver(new GameRun()).Do("click Btn_ScoreMultiplier", "click Btn_PopupConfirm");
		run.WaitForPlay();
		float multiplier = Analytics.config.GetFloat("score_multiplier");
		Assert.True(multiplier > 1f);
		Assert.Equal(multiplier, GameStateManager.Instance.ScoreMultiplier);
		run.WaitFor(() => GameStateManager.Instance.GameState == GameState.Interstitial);
		Assert.Equal(Mathf.RoundToInt(100 * multiplier), GameStateManager.Instance.Score);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void SignedInTheGameOverCarouselHasTheFriendsAndGlobalBoardsWithThePostedScore()
	{
		GameRun run = ToGameOver(new GameRun());
		Assert.True(Leaderboards.instance.IsSignedIn());
		Transform screen = GameAccessors.Instance.GameOver.transform;
		Assert.Equal(3, screen.Find("Carousel").GetComponent<Carousel>().numItems);
		foreach (string board in new[] { "Friends", "Global" })
		{
			Transform list = screen.Find("Carousel/Content/" + board + "/List");
			Assert.True(list.gameObject.activeInHierarchy);
			Assert.Equal("100", list.GetChild(0).Find("Txt_Score").GetComponent<Text>().text);
			Assert.Equal(Social.localUser.userName, list.GetChild(0).Find("Txt_Name").GetComponent<Text>().text);
		}
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void SwipingTheGameOverCarouselLeftShowsTheFriendsThenTheGlobalBoard_SwipingRightGoesBack()
	{
		GameRun run = ToGameOver(new GameRun());
		Carousel carousel = GameAccessors.Instance.GameOver.transform.Find("Carousel").GetComponent<Carousel>();
		// a short drag after a swipe, too short to swipe, stays on its page
		foreach (var (swipe, page) in new[] { ("2 0 -2 0", 1), ("0.5 0 0 0", 1), ("6 0 -6 0", 2), ("-6 0 6 0", 1) })
		{
			run.Do("drag " + swipe + " 0.2", "wait 1");
			Assert.Equal(page, carousel.currentIndex);
		}
		Assert.Empty(run.Errors());
	}
}
