/*
 * Drives the end-of-round results screen. Show must run first, because most other methods read the
 * round results and callbacks it stores. It builds a carousel of one or three pages, the banner,
 * background, stars and daily achievements, then hands off to the DOTD or regular sub-screen
 * component. An intro chain of animation events runs the safety-bonus count in Update and then
 * unlocks the carousel. Each exit button logs an analytics event and deactivates the object, and
 * OnDisable tears down the leaderboards, background and observer listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UPS;

[RequireComponent(typeof(RegularGameOverScreen))]
[RequireComponent(typeof(DOTDGameOverScreen))]
public class GameOverScreen : MonoBehaviour
{
	/// <summary>
	/// Both leaderboards request ranks 1..8 and pass 8 to SetMinItems.
	/// </summary>
	private const int kMinLeaderboardItems = 8;
	private const int kMaxLeaderboardItems = 8;
	/// <summary>
	/// Used as dt * 5 in an exponential lerp, so at 60 fps the banner covers about 8% of its
	/// remaining distance each frame.
	/// </summary>
	private const float kBannerLerpSpeed = 5f;

	[Header("Billboard")]
	[SerializeField]
	private GameObject scoreButtonLocked;

	[SerializeField]
	private GameObject scoreMultiplierButton;

	[SerializeField]
	private PopupWindowNotifierWithPopulate popup;

	[SerializeField]
	private Carousel carousel;

	[SerializeField]
	private Transform bannerParent;

	[SerializeField]
	private Text bannerScoreText;

	/// <summary>
	/// Y used by Show to hide the banner during the intro.
	/// </summary>
	[SerializeField]
	private float hiddenBannerPosY;

	/// <summary>
	/// Banner Y when the carousel rests on its first page.
	/// </summary>
	[SerializeField]
	private float startBannerPosY;

	/// <summary>
	/// Banner Y at carousel position 1 and beyond.
	/// </summary>
	[SerializeField]
	private float targetBannerPosY;

	[SerializeField]
	private GameObject normalNewNotification;

	[SerializeField]
	private GameObject quickPlayNewNotification;

	[SerializeField]
	private Animator character;

	[SerializeField]
	private Animator dotdCharacter;

	[Header("Content")]
	[SerializeField]
	private Animator topHalf;

	[SerializeField]
	private Animator bottomHalf;

	[SerializeField]
	private Animator safetyBonus;

	[SerializeField]
	private ScrollRect scrollRect;

	[SerializeField]
	private Transform backgroundParent;

	[SerializeField]
	private Animator characterAnimator;

	[SerializeField]
	private GameObject regularButtonContainer;

	[SerializeField]
	private GameObject quickPlayButtonContainer;

	[SerializeField]
	private GameObject quickPlayButton;

	[SerializeField]
	private GameObject quickPlayButtonLocked;

	[SerializeField]
	private GameObject achievementContainer;

	[SerializeField]
	private GameObject achievementContent;

	[SerializeField]
	private GameObject achievementItemPrefab;

	[SerializeField]
	private CanvasGroup achievementsContainerCanvasGroup;

	[SerializeField]
	private GameObject[] flags;

	[SerializeField]
	private GameObject starsContainer;

	private MinigameRoundResults roundResults;
	private Action onPlayPressed;
	private Action onToMapPressed;

	[Header("Leaderboard")]
	[SerializeField]
	private RectTransform friendsLeaderboardParent;

	[SerializeField]
	private RectTransform globalLeaderboardParent;

	private LeaderboardUI friendsLeaderboard;
	private LeaderboardUI globalLeaderboard;

	private int numStarsHighscore;
	private List<StarUI> stars;

	/// <summary>
	/// Gates the banner lerp and the character side switch in Update, and is set by
	/// OnFinishedIntro.
	/// </summary>
	private bool introFinished;
	private bool characterIsLeft;
	private float targetLerpBannerPosY;

	private Text scoreText;
	private Text safetyBonusText;

	private bool isTransitioningToGameOverScreen = true;
	/// <summary>
	/// Safety-bonus count state: Update counts safetyBonusRemaining down while applySafetyBonus is
	/// set, and safetyBonusTimer enforces a minimum duration.
	/// </summary>
	private bool applySafetyBonus;
	private float safetyBonusRemaining;
	private float safetyBonusTimer;

	/// <summary>
	/// Blocks a second exit action after the first one; Show resets it.
	/// </summary>
	private bool pendingButtonPress;

	private GameObject background;
	private RegularGameOverScreen regularScreen;
	private DOTDGameOverScreen dotdScreen;

	public void Show(MinigameRoundResults roundResults, Action onPlayPressed, Action onToMapPressed)
	{
		this.roundResults = roundResults;
		this.onPlayPressed = onPlayPressed;
		this.onToMapPressed = onToMapPressed;

		PanelManager.Instance.EnableScreen(PanelID.GameOver);
		// In kids mode the inventory panel stays hidden.
		if(!SaveState.GetBool("isKidsMode"))
		{
			PanelManager.Instance.EnableScreen(PanelID.Inventory);
			GameAccessors.Instance.uiCurrency.TryShowPlusButton(visible: false);
		}
		// Reset each time because a previous single-page round may have turned horizontal
		// scrolling off.
		scrollRect.horizontal = true;

		// Transform.Find returns null for a missing path, so these child paths must exist in the
		// hierarchy.
		scoreText = topHalf.transform.Find("Content/Txt_Score").GetComponent<Text>();
		safetyBonusText = safetyBonus.transform.Find("Content/Txt_SafetyScore").GetComponent<Text>();
		// The score starts at the base value; Update adds the bonus gradually.
		scoreText.text = roundResults.baseScore.ToString();
		safetyBonusText.text = roundResults.safetyBonus.ToString();

		Color flagColor = Defs.minigames.GetType(roundResults.minigameType).flagColor;
		GameInterstitial.SetFlagColor(bannerParent.gameObject, flagColor);
		GameInterstitial.SetFlagColors(flags, flagColor);

		// Banner Transition
		bannerParent.localPosition = new Vector3(bannerParent.localPosition.x, hiddenBannerPosY, bannerParent.localPosition.z);
		targetLerpBannerPosY = startBannerPosY;
		if(bannerScoreText != null)
		{
			// The high score is stored per round type and minigame type, with 0 when none is
			// saved.
			string highscoreKey = SaveState.ToMinigameKey(roundResults.roundType, roundResults.minigameType, "highscore");
			int highScore = SaveState.GetInt(highscoreKey, 0);
			bannerScoreText.text = highScore.ToString();
		}

		GameObject bgPrefab = GameInterstitial.GetBackgroundPrefab(roundResults.roundType, roundResults.minigameType);
		if(bgPrefab != null)
		{
			// Destroyed again in OnDisable.
			background = Instantiate(bgPrefab, backgroundParent, false);
        } 

		// Total 3 Views
		// 1. Game details
		// 2. Your high score
		// 3. Your ranking 

		// Enable 3 Views if we are logged in and have friends otherwise only 1 is available.
		bool hasFriends = Leaderboards.instance && Leaderboards.instance.IsSignedIn();
		if(roundResults.roundType == RoundType.QuickPlay)
		{
			hasFriends = false;
		}

		if(hasFriends)
		{
			// Three pages: game details, high score and ranking.
			carousel.numItems = 3;
			friendsLeaderboardParent.parent.gameObject.SetActive(true);
			globalLeaderboardParent.parent.gameObject.SetActive(true);

			// Friends Leaderboard Setup.
			RectTransform friendsItemPrefab = Resources.Load<RectTransform>("PreGame/LeaderboardItem");
			friendsLeaderboard = new LeaderboardUI(friendsLeaderboardParent, friendsItemPrefab);
			friendsLeaderboard.SetMinItems(kMinLeaderboardItems);
			{
				ILeaderboard impl = Leaderboards.instance.GetLeaderboard(roundResults.roundType, roundResults.minigameType);
				if(impl != null)
				{
					// Only ranks 1 to 8, scoped to friends, are requested.
					impl.range = new Range(1, kMaxLeaderboardItems);
					impl.userScope = UserScope.FriendsOnly; // Scope the leaderboard to only friends so we can generate the ranking properly.
					friendsLeaderboard.Refresh(impl, reset: true);
				}
			}

			// Global Leaderboard Setup.
			RectTransform globalItemPrefab = Resources.Load<RectTransform>("PreGame/LeaderboardItem");
			globalLeaderboard = new LeaderboardUI(globalLeaderboardParent, globalItemPrefab);
			globalLeaderboard.SetMinItems(kMinLeaderboardItems);
			{
				ILeaderboard impl = Leaderboards.instance.GetLeaderboard(roundResults.roundType, roundResults.minigameType);
				if(impl != null)
				{
					impl.range = new Range(1, kMaxLeaderboardItems);
					impl.userScope = UserScope.Global;
					globalLeaderboard.Refresh(impl, reset: true);
				}
			}
		}
		else
		{
			// One page only, with the leaderboard pages hidden.
			carousel.numItems = 1;
			friendsLeaderboardParent.parent.gameObject.SetActive(false);
			globalLeaderboardParent.parent.gameObject.SetActive(false);

			scrollRect.horizontal = false; // Swapped off as it can be distracting on Huawei.
		}

		if(normalNewNotification != null)
		{
			// Both notifications are set; only the one inside the active button container is seen.
			normalNewNotification.SetActive(roundResults.didUnlockCharacter);
		}
		if(quickPlayNewNotification != null)
		{
			quickPlayNewNotification.SetActive(roundResults.didUnlockCharacter);
		}

		// EnableButtonContainer reads roundResults, so it has to come after the assignment above.
		EnableButtonContainer(true);
		
		regularScreen = GetComponent<RegularGameOverScreen>();
		dotdScreen = GetComponent<DOTDGameOverScreen>();
		// Both sub-screens are closed before one of them is shown, so nothing from a previous
		// round stays visible.
		regularScreen.Close();
		dotdScreen.Close();

		if(roundResults.roundType == RoundType.DumbestOfTheDumb)
		{
			scoreMultiplierButton.gameObject.SetActive(false);
			dotdScreen.Show(this);

			if(roundResults.didUnlockCharacter)
			{
				dotdScreen.ShowNotification(DOTDGameOverScreen.NotificationType.CharacterUnlock);
			}
		}
		else
		{
			scoreMultiplierButton.gameObject.SetActive(true);

			// Polls the ad state every 0.2 s; the coroutine stops when this object is deactivated.
			StartCoroutine(QueryUpdateButtonsRegular());

			regularScreen.Show(roundResults);
		}

		float scoreMultiplier = Analytics.config.GetFloat("score_multiplier");
		// A remote value of 2 produces "...with a 2x score multiplier?".
		popup.popupInfo.message = string.Format("Do you want to watch an ad to play another game with a {0}x score multiplier?", scoreMultiplier);

		if(roundResults.roundType == RoundType.QuickPlay)
		{
			bool isKidsMode = SaveState.GetBool("isKidsMode"); // We don't want to show ads to kids ever.

			bool buttonVisible = Analytics.CanWatchRewardedAd() && Analytics.IsAdReady(Constants.Analytics.kAdForExtraLife);
			// The quick-play button shows only when a rewarded ad is ready, kids mode is off and
			// no extra lives remain; its locked variant is always hidden.
			bool buttonLockedVisible = buttonVisible && !isKidsMode && GameStateManager.Instance.NumExtraLives == 0;
			quickPlayButton.SetActive(buttonLockedVisible);
			quickPlayButtonLocked.SetActive(false);

			quickPlayButton.transform.parent.gameObject.SetActive(buttonLockedVisible);
		}

		introFinished = false;

		// Disable player interaction.
		carousel.Disable();

		applySafetyBonus = false;
		safetyBonus.gameObject.SetActive(false);
		achievementContainer.SetActive(false);

		topHalf.GetComponent<AnimEventListener>().Reset();
		// Intro chain: the top half finishes and shows the safety bonus; its fade-in starts the
		// count in Update; Update's disappear animation leads to the fade-out event, which ends
		// the intro.
		topHalf.GetComponent<AnimEventListener>().Listen("complete", () =>
		{
			safetyBonus.gameObject.SetActive(true);
		});

		safetyBonus.GetComponent<AnimEventListener>().Reset();
		safetyBonus.GetComponent<AnimEventListener>().Listen("completeFadeIn", () =>
		{
			applySafetyBonus = true;
			safetyBonusRemaining = roundResults.safetyBonus;
			// The count lasts at least one second even when the bonus is small.
			safetyBonusTimer = 1f;
		});
		safetyBonus.GetComponent<AnimEventListener>().Listen("completeFadeOut", () =>
		{
			// Shows achievements, shrinks the score panel and unlocks the carousel.
			StartCoroutine(TurnOnAchievementsContainer());
			topHalf.Play("TopHalf_Shrink");
			OnFinishedIntro();
		});

		// Rebuilds the list if an achievement completes while the screen is up; OnDisable removes
		// this listener through Observers.RemoveAll.
		Observers.system.Listen<SystemObserver.AchievementComplete>(this, (ev) =>
		{
			PopulateAchievements();
		});

		characterIsLeft = false;
		pendingButtonPress = false;
		PopulateAchievements();
		InitStars();

		StartCoroutine(TurnOnStars());
    }
	
	/// <summary>
    /// Nulls the reference to the stars panel if the stations don't have stars.
    /// Otherwise gets reference to the gameobjects for the stars.
    /// </summary>
    private void InitStars()
    {
        if (starsContainer == null)
        {
            return;
        }

        // A highscore of -1 hides the stars, and Mathf.Max keeps the list capacity from going
        // negative.
        StationType stationType = StationUnlockables.GetStationFrom(roundResults.roundType, roundResults.minigameType);
        numStarsHighscore = Unlockables.station.GetStarsHighscore(stationType);
        stars = new List<StarUI>(Mathf.Max(numStarsHighscore, 0));

        if (stationType == StationType.None || numStarsHighscore == -1)
        {
            starsContainer.SetActive(false);
            return;
        }

        starsContainer.SetActive(true);
        // Always looks up Star_01 to Star_03; with a highscore of 2, the first two are unlocked
        // and the third stays locked.
        for (int i = 0; i < 3; ++i)
        {
            Transform starTransform = starsContainer.transform.Find("Star_0" + (i + 1));
            bool unlocked = i < numStarsHighscore;
            stars.Add(new StarUI(starTransform.gameObject, unlocked));
        }
    }

    private IEnumerator TurnOnStars()
    {
        // Stars appear 0.4 s after Show and then one every 0.25 s; locked stars play "Off".
        yield return new WaitForSeconds(0.4f);

        if (stars == null)
        {
            yield break;
        }

        foreach (StarUI star in stars)
        {
            star.Enable(star.unlocked);
            yield return new WaitForSeconds(0.25f);
        }

        //If the user gets 3 stars, also play the glint animation.
        if (numStarsHighscore == 3)
        {
            foreach (StarUI star in stars)
            {
                star.animator.SetBool("All", true);
            }
        }
    }

    /// <summary>
    /// Nested class for the data the Game Over screen needs from the stars.
    /// </summary>
    private class StarUI
    {
        public readonly GameObject gobj;
        public readonly Animator animator;
        public readonly bool unlocked;

        public StarUI(GameObject gobj, bool unlocked)
        {
            this.gobj = gobj;
            this.animator = gobj.GetComponent<Animator>();
            this.unlocked = unlocked;
            // Each star starts in the "Off" state until TurnOnStars reaches it.
            Enable(false);
        }

        public void Enable(bool enabled)
        {
            animator.Play(enabled ? "On" : "Off");
        }
    }
	
	private void OnEnable()
	{
		isTransitioningToGameOverScreen = true;
		// Achievements stay invisible until TurnOnAchievementsContainer raises the alpha.
		achievementsContainerCanvasGroup.alpha = 0;
	}

	private IEnumerator TurnOnAchievementsContainer()
	{
		achievementContainer.SetActive(true);
		achievementsContainerCanvasGroup.alpha = 0; // Sometimes the child items keep previous cached data and it looks weird: Clear it on activation.
		// Real-time wait, so a zero timeScale does not hold the container hidden.
		yield return new WaitForSecondsRealtime(0.1f);
		achievementsContainerCanvasGroup.alpha = 1;
	}

	private void OnDisable()
	{
		if(friendsLeaderboard != null)
		{
			friendsLeaderboard.Destroy();
		}
		if(globalLeaderboard != null)
		{
			globalLeaderboard.Destroy();
		}

		// Both references are unset if the object is disabled before Show ever ran.
		if(regularScreen && dotdScreen)
		{
			regularScreen.Close();
			dotdScreen.Close();
		}
		
		PanelManager.Instance.DisableScreen(PanelID.Inventory);
		Destroy(background);

		// Drops the achievement listener registered in Show.
		Observers.RemoveAll(this);
	}

	private void PopulateAchievements()
	{
		// No complicated shuffle needed because achievements SHOULD never repeat. It's not a heavily used UI scene so a little GC is ok-ish.
		// If it ends up being a performance issue, consider caching the object pool in a queue and rotate it with random access for a quick shuffle.
		Helpers.RemoveAllChildren(achievementContent.transform);

		// Works on a copy so filtering leaves the shared active list intact.
		List<Achievement> achievements = new List<Achievement>();
		achievements.AddRange(Unlockables.achievements.allActiveList);

		// Filter out Claimed and non-daily.
		for(int i = achievements.Count - 1; i >= 0; i--)
		{
			if(Unlockables.achievements.IsClaimed(achievements[i]))
			{
				achievements.RemoveAt(i);
			}
			else if(!achievements[i].def.daily)
			{
				achievements.RemoveAt(i);
			}
		}

		Unlockables.achievements.Sort(achievements);
		int num = Mathf.Min(achievements.Count, 2); // Limit to just 2 items.

		for(int i = 0; i < num; i++)
		{
			Achievement achievement = achievements[i];

			GameObject instance = Instantiate(achievementItemPrefab);
			// worldPositionStays false keeps the prefab's local layout under the new parent.
			instance.transform.SetParent(achievementContent.transform, false);
			instance.GetComponent<AchievementsItemUI>().Populate(achievement);
		}
	}

	public void EnableButtonContainer(bool enabled)
	{
		// DOTD doesn't have custom buttons anymore.
		if(roundResults.roundType == RoundType.QuickPlay)
		{
			regularButtonContainer.SetActive(false);
			quickPlayButtonContainer.SetActive(enabled);
		}
		else
		{
			regularButtonContainer.SetActive(enabled);
			quickPlayButtonContainer.SetActive(false);
		}
	}

	private void OnFinishedIntro()
	{
		introFinished = true;
		carousel.Enable();
	}

	public void QuickPlayContinuePressed()
	{
		// There is no pendingButtonPress check here; the screen closes before the rewarded ad, and
		// the round resumes from onDismissed.
		LogLeaveGameOver(playAgain: true, extraLife: true);

		// Show Ad before restarting the current game.
		Close();
		Analytics.ShowRewardedAd(
			Constants.Analytics.kAdForExtraLife,
			Constants.RewardedAdArea.kQuickPlayKeepGoing,
			Constants.Analytics.kRewardQuickPlayExtraLife,
			1,
			true,
			onShow: null,
			onDismissed: (string scope, UpsightReward reward, bool timedOut) =>
			{
				GameStateManager.Instance.QuickPlayKeepGoing();
				Observers.game.Dispatch(new GameObserver.QuickPlayKeepGoing()
				{
					roundParams = MinigameManager.Instance.roundParams,
				});
			});
	}

	public void PlayAgainPressed()
	{
		// If queue not empty. Clear it.
		MinigameManager.Instance.ClearMinigameQueue();

		// Only happens when playing, use this to determine which screen to show.
		bool isKidsMode = SaveState.GetBool("isKidsMode");
		// For non-kids DOTD, this method only shows a notification: NotEnoughTokens at 0 tokens,
		// otherwise PlayCostsTokens.
		if(!isKidsMode && roundResults.roundType == RoundType.DumbestOfTheDumb)
		{
			if(Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens) == 0)
			{
				dotdScreen.ShowNotification(DOTDGameOverScreen.NotificationType.NotEnoughTokens);
				return;
			}
			else
			{
				dotdScreen.ShowNotification(DOTDGameOverScreen.NotificationType.PlayCostsTokens);
				return;
			}
		}

		PlayAgain();
	}

	public void PlayAgain(bool _spendToken = false, bool _watchInterstitial = false)
	{
		if(pendingButtonPress) { return; }
		pendingButtonPress = true;

		// The token is spent and saved before the analytics event records spendToken.
		if(_spendToken)
		{
			Inventory.Currencies.Subtract(Inventory.CurrencyTypes.Tokens, 1);
			Inventory.Save();
		}

		LogLeaveGameOver(playAgain: true, watchInterstitial: _watchInterstitial, spendToken: _spendToken);

		// With an interstitial, closing and the play callback wait until the ad is dismissed.
		if(_watchInterstitial)
		{
			Analytics.ShowInterstitialAd(onDismissed: (string scope, bool timedOut) =>
			{
				Close();
				if(onPlayPressed != null)
				{
					onPlayPressed();
				}
			});
		}
		else
		{
			Close();
			if(onPlayPressed != null)
			{
				onPlayPressed();
			}
		}
	}

	public void ToMapPressed()
	{
		// If queue not empty. Clear it.
		MinigameManager.Instance.ClearMinigameQueue();

		// Set without checking, so this exit always proceeds; the callback runs before Close.
		pendingButtonPress = true;
		LogLeaveGameOver(toMap: true);

		if(onToMapPressed != null)
		{
			onToMapPressed();
		}
		Close();
	}

	void Update()
	{
		float dt = Time.deltaTime;

		// Leaderboards advance only when both exist, which happens only on the three-page layout.
		if(friendsLeaderboard != null && globalLeaderboard != null)
		{
			friendsLeaderboard.Update(dt);
			globalLeaderboard.Update(dt);
		}

		if(introFinished)
		{
			float indexF = Mathf.Clamp(carousel.currentIndexF, 0, 1);
			// A carousel position of 0.5 targets the midpoint between start and target Y; the line
			// below then eases toward it.
			targetLerpBannerPosY = Mathf.Lerp(startBannerPosY, targetBannerPosY, indexF);
			Vector3 p = bannerParent.localPosition;
			p.y = Mathf.Lerp(p.y, targetLerpBannerPosY, dt * kBannerLerpSpeed);
			bannerParent.localPosition = p;

			if(roundResults.roundType != RoundType.DumbestOfTheDumb)
			{
				// Character position based off what item has focus.
				if(!characterIsLeft && carousel.scrolling && carousel.currentIndexF >= 0.5f)
				{
					characterIsLeft = true;
				}
				if(characterIsLeft && !carousel.scrolling && carousel.currentIndex == 0)
				{
					characterIsLeft = false;
				}

				character.SetBool("isLeft", characterIsLeft);
			}
		}

		if(applySafetyBonus)
		{
			safetyBonusTimer -= dt;

			// Counts down 30 per second: a bonus of 45 takes 1.5 s, while a bonus of 10 reaches 0
			// after about 0.33 s but waits for the one-second timer.
			safetyBonusRemaining -= (dt * 30); // Decrement by a nice number to start.
			safetyBonusRemaining = Mathf.Max(safetyBonusRemaining, 0f);

			// We don't want to play the sound when paused because the int doesn't change so it plays an audio over and over. Cheaply fixed it here.
			if(GameStateManager.Instance && !GameStateManager.Instance.paused && !AudioController.IsPlaying("UI_GameOverTick") && safetyBonusRemaining > 0)
			{
				AudioController.Play("UI_GameOverTick");
			}

			if(safetyBonusTimer <= 0f && safetyBonusRemaining <= 0f)
			{
				applySafetyBonus = false;
				safetyBonus.Play("SafetyBonus_Disappear");
				AudioController.Stop("UI_GameOverTick");
			}

			// With base 100, bonus 45 and 44.6 remaining, the truncated 44 gives a score of 101
			// and a bonus of 44.
			scoreText.text = (roundResults.baseScore + (roundResults.safetyBonus - (int)safetyBonusRemaining)).ToString();
			safetyBonusText.text = ((int)safetyBonusRemaining).ToString();
		}
	}

	IEnumerator QueryUpdateButtonsRegular()
	{
		// Runs until this GameObject is deactivated.
		while(true)
		{
			UpdateButtonsRegular();
			yield return new WaitForSeconds(0.2f);
		}
	}
	void UpdateButtonsRegular()
	{
		if(gameObject.activeSelf)
		{
			// Show the locked button unless an ad is ready; hide the multiplier button in kids mode.
			bool isKidsMode = SaveState.GetBool("isKidsMode");
			bool isButtonUnlocked = Analytics.CanWatchRewardedAd() && Analytics.IsAdReady(Constants.Analytics.kAdForScoreMultiplier);
			scoreButtonLocked.gameObject.SetActive(!isButtonUnlocked);
			scoreMultiplierButton.gameObject.SetActive(!isKidsMode);
		}
	}

	public void Close()
	{
		// Deactivation triggers OnDisable, which runs the cleanup.
		gameObject.SetActive(false);
	}

	public void PlayAgainMulti()
	{
		if(pendingButtonPress) { return; }
		pendingButtonPress = true;

		// The screen closes before the rewarded ad; RestartGame receives the ad's reward when it
		// is dismissed.
		Close();
		LogLeaveGameOver(playAgain: true, scoreMultiplier: true);
		
		Analytics.ShowRewardedAd(
			Constants.Analytics.kAdForScoreMultiplier,
			Constants.RewardedAdArea.kGameOverScoreBoost,
			Constants.Analytics.kRewardScoreMultiplier,
			1,
			true,
			onShow: null,
			onDismissed: (string scope, UpsightReward reward, bool timedOut) =>
			{
				GameStateManager.Instance.RestartGame(reward);
			});
	}

	private void LogLeaveGameOver(bool playAgain = false, bool scoreMultiplier = false, bool watchInterstitial = false, bool extraLife = false, bool toMap = false, bool spendToken = false)
	{
		string evKey = Constants.Analytics.kEvLeaveGameOver;
		// Every exit logs the same event with all six flags; ToMapPressed, for example, sends
		// toMap true and the rest false.
		Dictionary<string, object> metrics = new Dictionary<string, object>();
		metrics.Add("roundType", roundResults.roundType.ToString());
		metrics.Add("type", roundResults.minigameType.ToString());
		metrics.Add("playAgain", playAgain);
		metrics.Add("scoreMultiplier", scoreMultiplier);
		metrics.Add("watchInterstitial", watchInterstitial);
		metrics.Add("extraLife", extraLife);
		metrics.Add("toMap", toMap);
		metrics.Add("spendToken", spendToken);
		Analytics.LogEvent(evKey, metrics);
	}
}
