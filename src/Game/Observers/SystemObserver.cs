// The meta-systems channel of the Observers bus (achievements, unlocks, ads, locales) and its events (missing from the scripts).
using System.Collections.Generic;

public class SystemObserver : ObserverChannel
{
    public class AchievementClaimAnimComplete : IEvent
    {
        public Achievement achievement;
    }

    public class AchievementClaimed : IEvent
    {
        public Achievement achievement;
        public List<Reward> rewards;
    }

    public class AchievementComplete : IEvent
    {
        public Achievement achievement;
    }

    public class CardUnlocked : IEvent
    {
        public CardDef def;
    }

    public class CharacterUnlocked : IEvent
    {
        public CharacterDef def;
    }

    public class MilestoneUpdated : IEvent
    {
        public UPS.AnalyticsWrapper.MilestoneEvent milestone;
    }

    public class OnRefreshInterstitial : IEvent
    {
    }

    public class ReceivedReward : IEvent
    {
        public Reward reward;
    }

    public class RefreshLocales : IEvent
    {
    }

    public class WatchedInterstitialAd : IEvent
    {
        public string scope;
    }

    public class WatchedRewardedAd : IEvent
    {
        public string scope;
        public bool isOffline;
        public UpsightReward reward;
    }
}
