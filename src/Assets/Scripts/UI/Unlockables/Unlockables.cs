/*
 * Persistent hub that builds the unlockable subsystems (characters, cards, stations, achievements,
 * rewards, challenges) as components on one object and exposes each through a static property.
 * Each property goes through Instance, so first use anywhere creates the hub if no instance has
 * been set.
 */
using UnityEngine;

public class Unlockables : MonoBehaviour
{

    void Awake()
    {
        // The object survives scene loads, so the subsystems and their listeners persist.
        DontDestroyOnLoad(gameObject);
        // Every Awake sets _instance without checking for an existing one.
        _instance = this;

        // The subsystems are created and initialized in this fixed order, each fully before the
        // next.
        _character = gameObject.AddComponent<CharacterUnlockables>();
        _character.Init();

        _cards = gameObject.AddComponent<CardUnlockables>();
        _cards.Init();

        _station = gameObject.AddComponent<StationUnlockables>();
        _station.Init();

        _achievements = gameObject.AddComponent<Achievements>();
        _achievements.Init();

        _rewards = gameObject.AddComponent<RewardUnlockables>();
        _rewards.Init();

        _challenges = gameObject.AddComponent<ChallengeUnlockables>();
        _challenges.Init();
    }

    private static Unlockables _instance = null;
    public static Unlockables Instance
    {
        get
        {
            if (_instance == null)
            {
                // A new GameObject is active, so AddComponent runs Awake straight away, which sets
                // _instance and builds every subsystem before this returns.
                _instance = new GameObject("Unlockables").AddComponent<Unlockables>();
            }

            return _instance;
        }
    }

    private CharacterUnlockables _character;
    public static CharacterUnlockables character
    {
        get
        {
            return Instance._character;
        }
    }

    private CardUnlockables _cards;
    public static CardUnlockables cards
    {
        get
        {
            return Instance._cards;
        }
    }

    private StationUnlockables _station;
    public static StationUnlockables station
    {
        get
        {
            return Instance._station;
        }
    }

    private Achievements _achievements;
    public static Achievements achievements
    {
        get
        {
            return Instance._achievements;
        }
    }

    private RewardUnlockables _rewards;
    public static RewardUnlockables rewards
    {
        get
        {
            return Instance._rewards;
        }
    }

    private ChallengeUnlockables _challenges;
    public static ChallengeUnlockables challenges
    {
        get
        {
            return Instance._challenges;
        }
    }
}
