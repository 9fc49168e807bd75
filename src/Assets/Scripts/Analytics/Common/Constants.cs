/// <summary>
/// Holds the string keys the analytics code shares, grouped as event and scope names, rewarded-ad
/// placements, area ids, remote config variable names and user attribute keys. Analytics uses the
/// Analytics group for LogEvent, RegisterScope and the ad calls, Config names for values read
/// through Config, and UserAttribs keys when it fills user attributes. Some values are format
/// strings that need string.Format with an id first. The Analytics and RewardedAdArea groups hold
/// static fields that can be reassigned at run time. Area, Config and UserAttribs hold const
/// values, which C# copies into calling code when it is compiled.
/// </summary>
public static class Constants {

    /// <summary>
    /// Event names for LogEvent, followed by the scope strings that identify ad and billboard
    /// content; Analytics.Init registers the ad and billboard scopes with the wrapper.
    /// </summary>
    public static class Analytics {
        /// <summary>
        /// The first three are logged when a billboard, an interstitial or a rewarded ad is
        /// dismissed; analytics_reward is logged when the wrapper delivers a reward.
        /// </summary>
        public static string kEvDismissBillboard = "billboard_complete";
        public static string kEvDismissInterstitial = "watched_interstitial_ad";
        public static string kEvDismissRewardedAd = "watched_rewarded_ad";
        public static string kEvAnalyticsReward = "analytics_reward";

        public static string kEvNavigateOverworld = "navigate.overworld";
        public static string kEvNavigateVideos = "navigate.videos";
        public static string kEvNavigateMall = "navigate.mall";
        public static string kEvNavigateAppStore = "navigate.app_store";

        public static string kEvGameStart = "game_start";
        public static string kEvEnterDOTD = "enter_dotd";

        public static string kEvWOMEnd = "wom_end";

        /// <summary>
        /// The {0} slot is filled with string.Format, so formatting kEvMinigameComplete with "x"
        /// gives "minigame.x.complete".
        /// </summary>
        public static string kEvMinigameComplete = "minigame.{0}.complete";
        public static string kEvMinigameFail = "minigame.{0}.fail";
        public static string kEvRoundBegin = "round_begin.{0}";
        public static string kEvRoundComplete = "round_complete.{0}";
        public static string kEvExtraLifePopup = "extra_life_popup";
        public static string kEvQuickPlayContinuePopup = "quick_play_continue_popup";
        public static string kEvSafetyPledgePopup = "safety_pledge_popup";
        public static string kEvSafetyGameComplete = "safety_game.{0}.complete";
        public static string kEvSafetyGameFail = "safety_game.{0}.fail";
        public static string kEvLeaveGameOver = "leave_game_over";
		public static string kEvQuitMinigame = "quit_minigame";

        public static string kEvPledgeCharacter = "pledge_character";
        public static string kEvCollectShieldsReward = "collect_shields_reward";
        public static string kEvMapCharacterTouched = "map_character_touched";
		public static string kEvUnlockCharacter = "unlock_character";
		public static string kEvUnlockCard = "unlock_card";
		public static string kEvSocialAuthenticated = "social.authenticated";
		public static string kEvLeaderboardsPersistentScore = "leaderboards.persistent_score";

        public static string kEvConfigUpdated = "config_updated";
        
        public static string kEvIAPPurchase = "iap.purchase";
        public static string kEvIAPPurchaseFailed = "iap.purchase_failed";

		public static string kEvCheckForOldSave = "check_for_old_save";
		public static string kEvExternalPermissionsPopup = "external_storage_permissions_popup";

        public static string kEvEnterQuickPlay = "enter_quick_play";
        public static string kEvLeaveOverworld = "leave_overworld";

        public static string kEvCompletedAchievement = "completed_achievement";
        public static string kEvClaimedAchievement = "claimed_achievement";
        public static string kEvStationStarsHighscore = "new_station_stars_highscore";
        public static string kEvReward = "reward";
        public static string kEvResetDailyAchievements = "reset_daily_achievements";

        /// <summary>
        /// This is the default scope for ShowInterstitialAd and the only one CanWatchInterstitial
        /// checks for readiness.
        /// </summary>
        public static string kAdInterstitial = "ad_interstitial";

        /// <summary>
        /// Rewarded-ad scopes; GetScopeFromAdType maps AdType values onto these strings.
        /// </summary>
        public static string kAdForToken = "ad_for_token";
        public static string kAdForScoreMultiplier = "ad_for_score_multiplier";
        public static string kAdForExtraLife = "ad_for_extra_life";
        public static string kGenericRewardedAd = "generic_rewarded_ad";

        /// <summary>
        /// Registered in Init with a predicate that reports whether the overworld scene is active.
        /// </summary>
        public static string kSessionStartup = "session_startup";
        public static string kIapMenu = "iap_menu";

        /// <summary>
        /// The mall's scope string is "web_shop", which is not the same as the field name.
        /// </summary>
        public static string kBillboardMall = "web_shop";
        public static string kBillboardVideos = "videos";

        /// <summary>
        /// Reward identifiers, which are separate strings from the scopes above even where the text
        /// matches a config name such as score_multiplier.
        /// </summary>
        public static string kRewardToken = "token";
        public static string kRewardExtraLife = "extra_life";
        public static string kRewardQuickPlayExtraLife = "quick_play_extra_life";
        public static string kRewardScoreMultiplier = "score_multiplier";
    }

    /// <summary>
    /// Placement names for the area argument of ShowRewardedAd; the dismiss event logs them, or
    /// "unknown" when none is given.
    /// </summary>
    public static class RewardedAdArea {
        public static string kQuickPlayKeepGoing = "quick_play_keep_going"; // ads for continue playing 
        public static string kNormalExtraLife = "normal_extra_life"; // ad for extra life when playing sequence mode
        public static string kPreGameScoreBoost = "pre_game_score_boost"; // ad for score boost before round starts
        public static string kGameOverScoreBoost = "game_over_score_boost"; // ad for score boost on game over screen
        public static string kFreeTokenOverworld = "free_token_overworld"; // free token from ad in overworld
        public static string kFreeTokenDOTD = "free_token_dotd"; // free token from ad in DOTD
        public static string kStickerBookAdButton = "sticker_book_ad_button";
    }

    /// <summary>
    /// Area ids are const, so they can serve as switch case labels as well as plain strings.
    /// </summary>
    public static class Area {
        public const string kOverworld = "overworld";
        public const string kGame = "game";
        public const string kCollectableCards = "collectable_cards";
        public const string kAchievements = "achievements";
        public const string kShop = "shop";
        public const string kPledgeLeaderboards = "pledge_leaderboards";
    }

    /// <summary>
    /// Remote config variable names. kInterstitialAdCooldown is read in Analytics.Init through
    /// Config.GetFloat and cast to int for the wrapper's cooldown.
    /// </summary>
    public static class Config {
        public const string kScoreMultiplier = "score_multiplier";
        /// <summary>
        /// Both take the character id through string.Format in the {0} slot; the kids variant adds
        /// a "_kids" suffix.
        /// </summary>
        public const string kUnlockCharacterScoreFormat = "unlock_character_{0}_score";
        public const string kUnlockCharacterScoreKidsFormat = "unlock_character_{0}_score_kids";
        public const string kPledgeLeaderboardStartTime = "pledge_leaderboard_start_time";
        public const string kPledgeLeaderboardDuration = "pledge_leaderboard_duration";
        public const string kWOMTokenWeight = "WOM_token_weight";
        public const string kWOMCharacterWeight = "WOM_character_weight";
        public const string kWOMSpinWeight = "WOM_spin_weight";
        public const string kWOMLifeWeight = "WOM_life_weight";
        public const string kWOMWinRatio = "WOM_win_ratio";
        public const string kWOMMaxConsecutiveLoss = "WOM_max_consecutive_loss";
        public const string kDOTDEntryCost = "DOTD_entry_cost";
        public const string kInterstitialAdAfterNumRounds = "interstitial_ad_after_num_rounds";
        public const string kInterstitialAdCooldown = "interstitial_ad_cooldown";
        public const string kMaxExtraLifePopupsPerRound = "max_extra_life_popups_per_round";
        public const string kEnableMallBillboard = "enable_mall_billboard";
        public const string kMallUrl = "mall_url";
        public const string kEnableVideosBillboard = "enable_videos_billboard";
        public const string kVideosUrl = "videos_url";
        /// <summary>
        /// The config variable name is "original_app_store_url", which is not the same as the field
        /// name.
        /// </summary>
        public const string kAppStoreUrl = "original_app_store_url";
        public const string kDifficultyPerFaster = "difficulty_ramp";
        public const string kGamesBetweenFaster = "games_between_faster";
        public const string kGamesBetweenFasterDOTD = "games_between_faster_DOTD";
        public const string kGamesBetweenFasterQuickPlay = "games_between_faster_quick_play";
        public const string kMilestoneCheckContentCooldown = "milestone_check_content_cooldown";
        public const string kMilestoneResendTimeout = "milestone_resend_timeout";
        public const string kMilestoneExpiryTimeout = "milestone_expiry_timeout";
        public const string kMilestoneMaxResendAttempts = "milestone_max_resend_attempts";
        public const string kBillboardTimeout = "billboard_timeout";
        public const string kSkippableInterstitialUserPercent = "skippable_interstitial_percent";
        public const string kInterstitialAfterNumGames = "interstitial_after_num_games";
        public const string kNumMinigameVersionDecayGames = "num_minigame_version_decay_games";
        public const string kNumMinigameVersionDecayRounds = "num_minigame_version_decay_rounds";
        public const string kExtraLifePopupDuration = "extra_life_popup_duration";
    }

    /// <summary>
    /// Keys set on the wrapper's user attributes by Analytics.OnUpdateUserAttribs whenever the
    /// wrapper asks for an update.
    /// </summary>
    public static class UserAttribs {
        public const string kLanguage = "language";
        /// <summary>
        /// The text matches the literal that OnUpdateUserAttribs sets, always to "unknown".
        /// </summary>
        public const string kPushEnabled = "push_enabled_status";
        /// <summary>
        /// Matches the "{0}_highscore" pattern that OnUpdateUserAttribs fills with each lower-cased
        /// station name.
        /// </summary>
        public const string kStationHighscore = "{0}_highscore";
        public const string kNumGamesPlayed = "num_games_played";
        public const string kNumRoundsPlayed = "num_rounds_played";
        public const string kNumRewardedAdsWatched = "num_rewarded_ads_watched";
        public const string kNumInterstitialAdsWatched = "num_interstitial_ads_watched";
        public const string kNumStickersUnlocked = "num_stickers_unlocked";
        public const string kCurrentDailyAchievementsSeed = "current_daily_achievements_seed";
        /// <summary>
        /// These come from the isKidsMode and hasAdFreeMode save flags. Both flags block
        /// interstitials, but only kids mode blocks rewarded ads.
        /// </summary>
        public const string kKidsMode = "kids_mode";
        public const string kAdFree = "ad_free";
        public const string kPledgedCharacter = "pledged_character";
        public const string kNumTokensOwned = "num_tokens_owned";
        public const string kNumTokensUsed = "num_tokens_used";
        public const string kHasPurchased = "has_purchased";
        public const string kNumCharactersUnlocked = "num_characters_unlocked";
        public const string kStoreAccessed = "store_accessed";
    } 
}
