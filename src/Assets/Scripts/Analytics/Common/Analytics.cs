/*
 * Sets itself up once, from the static constructor or an explicit Init call. It then forwards
 * event logging, ad and billboard display, reward application and milestone lookups to one shared
 * AnalyticsWrapper. Init turns config, wrapper and area-tracker callbacks into logged events and
 * observer dispatches, and registers the ad and billboard scopes. It also subscribes to game and
 * system observer events so achievements, rewards, high scores and unlocks are logged. Each ad or
 * billboard runs in three stages: a pre-show step that may show the syncing panel, a shown
 * callback that may pause the game and mutes audio, and a dismiss callback that undoes those
 * steps, logs the outcome and notifies callers. Update takes the elapsed time and ticks the area
 * tracker and the wrapper.
 */
using System.Collections.Generic;
using UnityEngine;
using UPS;

public static class Analytics {

    /// <summary>
    /// Makes Init idempotent, so a second call returns early instead of creating another wrapper
    /// and adding every handler again.
    /// </summary>
    private static bool initialised;

    private static AnalyticsWrapper wrapper;

    public static Config config { get; private set; }

    /// <summary>
    /// Reads through to the wrapper, so it is valid only once Init has created it; the static
    /// constructor guarantees that before any member is used.
    /// </summary>
    public static UserAttributes userAttribs { get { return wrapper.userAttribs; } }

    public static AreaTracker areaTracker { get; private set; }

    private static DebugLogging logger;

    /// <summary>
    /// Game-side reward listeners; the wrapper's reward handler invokes them after it has flushed
    /// the save and logged the reward event, and skips them when none are attached.
    /// </summary>
    public static AnalyticsWrapper.OnReceiveRewardF onReceiveReward;


    /// <summary>
    /// Running Init here means callers can use any member of the facade without calling Init first.
    /// </summary>
    static Analytics() {
        Init();
    }

    // a play session starts without the reward listeners of an earlier one (Unity reloads the domain; a host restarting the game in one process does not)
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void RemoveRewardListeners() {
        onReceiveReward = null;
    }


    public static void Init() {
        if (initialised) {
            return;
        }

        initialised = true;

        // The same flag goes to both Config and the wrapper, and here it is false for both.
        bool test = false;

        logger = new DebugLogging(DebugLogging.DebugTypes.None);

        // Config is created before the wrapper because the interstitial cooldown passed to the
        // wrapper is read from it.
        config = new Config(test);
        // Every server config update logs one config_updated event; the list of changed variables
        // is ignored.
        config.onServerConfigUpdate += (List<string> variables) => { LogEvent(Constants.Analytics.kEvConfigUpdated); };

        wrapper = new AnalyticsWrapper(test);
        wrapper.onUpdateUserAttribs += OnUpdateUserAttribs;
        wrapper.onRefreshInterstitial += () => { 
            Observers.system.Dispatch(new SystemObserver.OnRefreshInterstitial()); 
        };
        // The float from config is truncated toward zero by the cast, so a value of 90.7 becomes
        // 90.
        wrapper.SetInterstitialCooldownDuration((int)config.GetFloat(Constants.Config.kInterstitialAdCooldown));

        areaTracker = new AreaTracker();
        // Area ids become event names; entering area "shop" logs "enter.shop", and leaving it logs
        // "exit.shop" with the area's duration as a property.
        areaTracker.onEnter += (id, area) => {
            LogEvent(string.Format("enter.{0}", id));
        };
        areaTracker.onExit += (id, area) => {
            LogEvent(string.Format("exit.{0}", id), 
                new Dictionary<string, object>() { 
                    { "duration", area.duration } 
                });
        };

        // Registers every ad and billboard scope with the wrapper. For six of them, a predicate is
        // added to the returned milestone's onUpdate: it reports whether the overworld scene is
        // active, or for extra life whether it is not.
        RegisterScope(Constants.Analytics.kAdInterstitial);
        RegisterScope(Constants.Analytics.kAdForScoreMultiplier);
        RegisterScope(Constants.Analytics.kGenericRewardedAd);
        RegisterScope(Constants.Analytics.kAdForToken).onUpdate += () => {
            return GameStateManager.IsInOverworldScene();
        }; 
        RegisterScope(Constants.Analytics.kAdForExtraLife).onUpdate += () => {
            return !GameStateManager.IsInOverworldScene();
        }; 
        RegisterScope(Constants.Analytics.kSessionStartup).onUpdate += () => {
            return GameStateManager.IsInOverworldScene();
        }; 
        RegisterScope(Constants.Analytics.kIapMenu).onUpdate += () => {
            return GameStateManager.IsInOverworldScene();
        }; 
        RegisterScope(Constants.Analytics.kBillboardMall).onUpdate += () => {
            return GameStateManager.IsInOverworldScene();
        }; 
        RegisterScope(Constants.Analytics.kBillboardVideos).onUpdate += () => {
            return GameStateManager.IsInOverworldScene();
        }; 

        // Runs after the wrapper exists, because every handler it adds calls LogEvent.
        InitLogger();

        wrapper.onReceiveReward += (UpsightReward reward) => {
            // Order matters here: the save is flushed first, then the reward is logged with its
            // product, quantity and scope, and only then do the game listeners receive it.
            SaveState.Flush();
            LogEvent(Constants.Analytics.kEvAnalyticsReward, new Dictionary<string, object>() {
                { "reward", reward.productIdentifier },
                { "quantity", reward.quantity },
                { "scope", reward.billboardScope },
            });
            if (onReceiveReward != null) {
                onReceiveReward(reward);
            }
        };

        // Relays each changed milestone to the system observer as a MilestoneUpdated event.
        wrapper.onMilestoneDirty += (AnalyticsWrapper.MilestoneEvent milestone) => {
            Observers.system.Dispatch(new SystemObserver.MilestoneUpdated() { milestone = milestone });
        };
    }

    /// <summary>
    /// Ticks the area tracker before the wrapper, with the same delta.
    /// </summary>
    public static void Update(float dt) {
        areaTracker.Tick(dt);
        wrapper.Update(dt);
    }

    public static void LogEvent(string scope, Dictionary<string, object> props = null) {
        wrapper.LogEvent(scope, props);
    }

    public static void LogSessionlessEvent(string scope, Dictionary<string, object> props = null) {
        wrapper.LogSessionlessEvent(scope, props);
    }

    public static void LogGenericPurchase(UnityEngine.Purchasing.Product product, int quantity, Dictionary<string, object> props = null) {
        wrapper.LogGenericPurchase(product, quantity, props);
    }

    private static void OnUpdateUserAttribs(UserAttributes attribs) {

        // Until Observers.instance exists, no attribute is set at all.
        if (Observers.instance == null) {
            return;
        }

        attribs.SetString(Constants.UserAttribs.kLanguage, Application.systemLanguage.ToString());

        attribs.SetInt(Constants.UserAttribs.kNumGamesPlayed, SaveState.GetInt("numGamesPlayed", 0));
        attribs.SetInt(Constants.UserAttribs.kNumRoundsPlayed, SaveState.GetInt("numRoundsPlayed", 0));

        attribs.SetInt(Constants.UserAttribs.kNumRewardedAdsWatched, wrapper.GetNumRewardedAdsWatched());
        attribs.SetInt(Constants.UserAttribs.kNumInterstitialAdsWatched, wrapper.GetNumInterstitialAdsWatched());

        attribs.SetBool(Constants.UserAttribs.kKidsMode, SaveState.GetBool("isKidsMode"));
        attribs.SetBool(Constants.UserAttribs.kAdFree, SaveState.GetBool("hasAdFreeMode"));

        // The saved int is cast to PledgeCharacterType and stored by name; 0 is used when nothing
        // has been saved.
        attribs.SetString(Constants.UserAttribs.kPledgedCharacter, ((PledgeCharacterType)SaveState.GetInt("pledgedCharacter", 0)).ToString()); 

        attribs.SetInt(Constants.UserAttribs.kNumTokensOwned, Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens));
        attribs.SetInt(Constants.UserAttribs.kNumTokensUsed, SaveState.GetInt("numUsedTokens", 0));
        attribs.SetBool(Constants.UserAttribs.kHasPurchased,SaveState.GetBool("hasPurchased"));

        attribs.SetInt(Constants.UserAttribs.kNumCharactersUnlocked, Unlockables.character.GetNumUnlocked());
        attribs.SetBool(Constants.UserAttribs.kStoreAccessed, SaveState.GetBool("store_accessed"));
        attribs.SetInt(Constants.UserAttribs.kNumStickersUnlocked, Unlockables.cards.GetNumUnlocked());

        attribs.SetInt(Constants.UserAttribs.kCurrentDailyAchievementsSeed, Unlockables.achievements.saves.currentDailySave.seed.value);

        attribs.SetString("push_enabled_status", "unknown");

        // Starts at 1, so StationType value 0 gets no attribute. Each other station gets a key
        // made from its lower-cased enum name plus "_highscore".
        for (int i = 1; i < BELMEZA.Minigame.OverworldStation.TotalStations; i++) {
            StationType id = (StationType)i;

            int highscore;
            SaveState.GetStationHighscore(false, id, out highscore);
            attribs.SetInt(string.Format("{0}_highscore", id.ToString().ToLower()), highscore);
        }
    }

    /// <summary>
    /// Only shows the syncing panel; pausing waits until the content has actually been shown.
    /// </summary>
    private static void OnPreShowBillboard(bool showSyncing = true, bool pauseDuring = true) {
        if (showSyncing) {
            PanelManager.Instance.EnableScreen(PanelID.Syncing);
        }
    }

    private static void OnShowBillboard(string scope, bool showSyncing = true, bool pauseDuring = true) {
        if (pauseDuring) {
            GameStateManager.Instance.SetPaused(true, false);
        }

        // Audio is muted on every show, whether or not the game was paused.
        GameStateManager.ToggleAudioMuted(true);
    }

    /// <summary>
    /// Reverses the earlier steps with the same flags: it unpauses if it paused and hides the
    /// syncing panel if it was shown. Default audio muting is restored whether or not the content
    /// timed out.
    /// </summary>
    private static void OnDismissBillboard(string scope, bool timedOut, bool showSyncing = true, bool pauseDuring = true) {
        if (pauseDuring) {
            GameStateManager.Instance.SetPaused(false, false);
        }

        if (showSyncing) {
            PanelManager.Instance.DisableScreen(PanelID.Syncing);
        }

        GameStateManager.ResetAudioMutedToDefault();
    }

    /// <summary>
    /// Always uses the default syncing and pause behaviour. The area is only used in the dismiss
    /// log, where a null or empty area is reported as "unknown".
    /// </summary>
    public static void ShowRewardedAd(string scope, string area, string rewardId, int quantity = 1, bool autoApplyReward = true,
        AnalyticsWrapper.OnRewardedAdShown onShow = null,
        AnalyticsWrapper.OnRewardedAdDismissed onDismissed = null) {

        OnPreShowBillboard();

        // Offline rewarded ads end in a WatchedRewardedAd dispatch marked isOffline. Callers get
        // back the scope they passed in, not the string the wrapper supplies.
        wrapper.ShowOfflineRewardedAd(scope, autoApplyReward, rewardId, quantity,
            (string s, UpsightContentAttributes attribs) => {
                OnShowBillboard(s);

                if (onShow != null) {
                    onShow(s, attribs);
                }
            },
            (string s, UpsightReward reward, bool timedOut) => {
                OnDismissBillboard(s, timedOut);

                LogEvent(Constants.Analytics.kEvDismissRewardedAd, new Dictionary<string, object>() {
                    { "scope", scope },
                    { "area", string.IsNullOrEmpty(area) ? "unknown" : area },
                    { "reward", rewardId },
                    { "quantity", quantity },
                });

                if (onDismissed != null) {
                    onDismissed(scope, reward, timedOut);
                }

                Observers.system.Dispatch(new SystemObserver.WatchedRewardedAd() {
                    scope = scope,
                    isOffline = true,
                    reward = reward,
                });
            }
        );
    }

    /// <summary>
    /// Shorthand for the default interstitial scope.
    /// </summary>
    public static void ShowInterstitialAd(AnalyticsWrapper.OnBillboardShown onShow = null, AnalyticsWrapper.OnBillboardDismissed onDismissed = null) {
        ShowInterstitialAd(Constants.Analytics.kAdInterstitial, onShow, onDismissed);
    }

    public static void ShowInterstitialAd(string scope, 
        AnalyticsWrapper.OnBillboardShown onShow = null, AnalyticsWrapper.OnBillboardDismissed onDismissed = null, 
        bool showSyncing = true, bool pauseDuring = true) {

        // showSyncing and pauseDuring are passed to every stage, so the dismiss step undoes
        // exactly what the pre-show and show steps did.
        OnPreShowBillboard(showSyncing, pauseDuring);

        wrapper.ShowInterstitialAd(scope, 
            (string s, UpsightContentAttributes attribs) => {
                OnShowBillboard(s, showSyncing, pauseDuring);

                if (onShow != null) {
                    onShow(s, attribs);
                }
            },
            (string s, bool timedOut) => {
                OnDismissBillboard(s, timedOut, showSyncing, pauseDuring);

                LogEvent(Constants.Analytics.kEvDismissInterstitial, new Dictionary<string, object>() {
                    { "scope", scope },
                });

                if (onDismissed != null) {
                    onDismissed(scope, timedOut);
                }

                // Interstitials dispatch WatchedInterstitialAd; plain billboards below only log
                // and call back.
                Observers.system.Dispatch(new SystemObserver.WatchedInterstitialAd() {
                    scope = scope
                });
            }
        );
    }

    public static void ShowBillboard(string scope, 
        AnalyticsWrapper.OnBillboardShown onShow = null, AnalyticsWrapper.OnBillboardDismissed onDismissed = null, 
        bool showSyncing = true, bool pauseDuring = true) {
        OnPreShowBillboard(showSyncing, pauseDuring);

        wrapper.ShowBillboard(scope, 
            (string s, UpsightContentAttributes attribs) => {
                OnShowBillboard(s, showSyncing, pauseDuring);

                if (onShow != null) {
                    onShow(s, attribs);
                }
            }, 
            (string s, bool timedOut) => {
                OnDismissBillboard(s, timedOut, showSyncing, pauseDuring);

                LogEvent(Constants.Analytics.kEvDismissBillboard, new Dictionary<string, object>() {
                    { "scope", scope },
                });

                if (onDismissed != null) {
                    onDismissed(scope, timedOut);
                }
            }
        );
    }

    public static void ApplyReward(UpsightReward reward) {
        wrapper.ApplyReward(reward);
    }

    /// <summary>
    /// A time scale of 0 stops scaled game time and 1 restores normal speed.
    /// </summary>
    private static void SetPaused(bool paused) {
        Time.timeScale = paused ? 0f : 1f;
    }

    public static void DestroyBillboard(string scope) {
        wrapper.DestroyBillboard(scope);
    }

    /// <summary>
    /// Makes the same wrapper readiness check as IsBillboardReady.
    /// </summary>
    public static bool IsAdReady(string scope) {
        return wrapper.IsContentReady(scope);
    }

    public static void RefreshInterstitialCooldown() {
        wrapper.RefreshInterstitialCooldown();
    }

    /// <summary>
    /// Checks run in order: ad-free mode, kids mode, whether interstitial content is ready, and
    /// then the cooldown only when withCooldown is set. With 12 seconds of cooldown remaining it
    /// returns false; with 0 it returns true.
    /// </summary>
    public static bool CanWatchInterstitial(bool withCooldown = true) {

        if (SaveState.GetBool("hasAdFreeMode")) {
            return false;
        }

        if (SaveState.GetBool("isKidsMode")) {
            return false;
        }

        if (!IsAdReady(Constants.Analytics.kAdInterstitial)) {
            return false;
        }

        if (withCooldown) {
            int cooldownRemaining = wrapper.GetInterstitialCooldownRemaining();
            logger.Log(string.Format("interstitial cooldown remaining: {0}s", cooldownRemaining));
            if (cooldownRemaining > 0) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Only kids mode blocks rewarded ads, not ad-free mode; the scoped overload also needs the
    /// scope's content to be ready.
    /// </summary>
    public static bool CanWatchRewardedAd(string scope) {
        return CanWatchRewardedAd() && IsAdReady(scope);
    }

    public static bool CanWatchRewardedAd() {
        if (SaveState.GetBool("isKidsMode")) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// AdType.None and any unlisted value log a warning and return an empty string instead of a
    /// scope.
    /// </summary>
    public static string GetScopeFromAdType(AdType type) {
        switch (type) {
            case AdType.DefaultInterstitial: return Constants.Analytics.kAdInterstitial;
            case AdType.DefaultRewardedAd: return Constants.Analytics.kGenericRewardedAd;
            case AdType.ExtraLife: return Constants.Analytics.kAdForExtraLife;
            case AdType.ScoreMultiplier: return Constants.Analytics.kAdForScoreMultiplier;
            case AdType.Token: return Constants.Analytics.kAdForToken;
            default: 
                logger.LogWarning("Unhandled scope found for ad type " + type);
                return string.Empty;
        }
    }

    public enum AdType {
        None = -1,
        DefaultInterstitial = 0,
        DefaultRewardedAd = 1,
        ScoreMultiplier = 2,
        Token = 3,
        ExtraLife = 4,
    }


    // milestones

    public static AnalyticsWrapper.MilestoneEvent RegisterScope(string scope) {
        return wrapper.RegisterScope(scope);
    }

    /// <summary>
    /// Preparing content starts the scope's milestone in the wrapper.
    /// </summary>
    public static void PrepareBillboardContent(string scope) {
        wrapper.StartMilestone(scope);
    }

    public static AnalyticsWrapper.MilestoneEvent GetMilestone(string scope) {
        return wrapper.GetMilestone(scope);
    }

    public static bool IsBillboardReady(string scope) {
        return wrapper.IsContentReady(scope);
    }



    /// <summary>
    /// Subscribes observer handlers that turn achievement, high-score, reward and unlock events
    /// into analytics events.
    /// </summary>
    private static void InitLogger() {
        Observers.system.Listen<SystemObserver.AchievementComplete>(null, (ev) => {
            var def = ev.achievement.def;
            var props = new Dictionary<string, object>() { { "id", def.id }, { "daily", def.daily } };
            // The definition's own dictionary is merged into the props that already hold id and
            // daily.
            Helpers.MergeInto(props, def.ToDictionary(), false);
            LogEvent(Constants.Analytics.kEvCompletedAchievement, props);
        });
        Observers.system.Listen<SystemObserver.AchievementClaimed>(null, (ev) => {
            var def = ev.achievement.def;
            var props = new Dictionary<string, object>() { { "id", def.id }, { "daily", def.daily } };

            // If several rewards have the same type, each later one overwrites the key, so only
            // the last card id and token count are logged.
            foreach (var reward in ev.rewards) {
                var cardReward = reward as CardReward;
                if (cardReward != null) {
                    props["card_reward"] = cardReward.cardId;
                }
                var tokenReward = reward as TokenReward;
                if (tokenReward != null) {
                    props["tokens_reward"] = tokenReward.numTokens;
                }
            }
            Helpers.MergeInto(props, def.ToDictionary(), false);
            LogEvent(Constants.Analytics.kEvClaimedAchievement, props);
        });
        Observers.game.Listen<GameObserver.StationStarHighscore>(null, (ev) => {
            var props = new Dictionary<string, object>() {
                { "station", ev.station },
                { "old_stars", ev.numStarsPrev },
                { "new_stars", ev.numStars },
            };
            LogEvent(Constants.Analytics.kEvStationStarsHighscore, props);
        });
        Observers.system.Listen<SystemObserver.ReceivedReward>(null, (ev) => {
            var props = new Dictionary<string, object>() { { "id", ev.reward.id } };
            Helpers.MergeInto(props, ev.reward.ToDictionary(), false);
            LogEvent(Constants.Analytics.kEvReward, props);
        });
        Observers.system.Listen<SystemObserver.CardUnlocked>(null, (ev) => {
            var props = new Dictionary<string, object>() { 
                { "id", ev.def.id }, 
                { "character_type", ev.def.character },
                { "set_type", ev.def.setType },
            };
            LogEvent(Constants.Analytics.kEvUnlockCard, props);
        });
        Observers.system.Listen<SystemObserver.CharacterUnlocked>(null, (ev) => {
            var props = new Dictionary<string, object>() { 
                { "id", ev.def.id }, 
                { "type", ev.def.type }, 
                { "theme", ev.def.theme },
            };
            LogEvent(Constants.Analytics.kEvUnlockCharacter, props);
        });
    }

}
